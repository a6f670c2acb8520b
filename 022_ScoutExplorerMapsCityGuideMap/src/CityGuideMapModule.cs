/*
 * Registers ChartsCatalog through the service locator as a singleton under the IChartsCatalog
 * name, with AutoFind and AndRegisterAll. The registration happens in the constructor and is
 * skipped unless two checks pass: the process runs as 32-bit, and the CLSID key below exists in
 * the 32-bit registry view of HKEY_CLASSES_ROOT.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Drawing;
using Scout.Infrastructure.IoC;
using Scout.Infrastructure.IoC.Registration.Conventions;
using System;

namespace Scout.Explorer.Maps.CityGuideMap
{
    public class CityGuideMapModule
    {
        private Map _map;

        public CityGuideMapModule()
        {
            // The && short-circuits, so a 64-bit process never reads the registry.
            if (Is32BitProcess() && IsComponentRegistered())
            {
                Scout.Infrastructure.ServiceLocator.Instance.RegisterServices(s =>
                s.NewSetup()
                    .ForSingleton()
                    .UseType<ChartsCatalog>()
                    .NameAs<IChartsCatalog>()
                    .AutoFind()
                    .AndRegisterAll());
            }
        }

        private bool Is32BitProcess()
        {
            // True on a 32-bit OS, or for a 32-bit process on a 64-bit OS; false only for a 64-bit
            // process.
            return Environment.Is64BitOperatingSystem == false || 
                Environment.Is64BitProcess == false;
        }

        /// <summary>
        /// Проверяет, что COM-компонент зарегистрирован в реестре.
        /// </summary>
        private bool IsComponentRegistered()
        {
            // Получаем ключ по идентификатору компонента
            Microsoft.Win32.RegistryKey rk_RF = Microsoft.Win32.RegistryKey.OpenBaseKey(
                Microsoft.Win32.RegistryHive.ClassesRoot,
                Microsoft.Win32.RegistryView.Registry32);
            
            // OpenSubKey returns null when the key is absent, and that null is the whole test; the
            // key is opened read-only.
            Microsoft.Win32.RegistryKey rk_RF_1 = rk_RF.OpenSubKey(
                "CLSID\\{32BEC7F2-D914-4107-B004-3A1541BEEB39}", false);
            
            var retValue = rk_RF_1 != null;

            return retValue;
        }
    }
}
