/*
 * Checks whether a supported Ingit control is installed. It looks up the in-process server path
 * registered under the 32-bit view of HKEY_CLASSES_ROOT and requires that file to exist. It
 * accepts the file only for versions 2.5 to 2.7. A separate helper reports whether the operating
 * system or the process is 32-bit.
 */
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;

namespace Scout.Explorer.Maps.IngitMap
{
    using System;
    using Scout.Explorer.Maps.IngitMap.Properties;
    using Scout.Plugins.Map.Client.Settings;

    public class IngitMapModule
    {
        private Map _map;

        public IngitMapModule()
        {
        }

        /// <summary>
        /// 检查是否为 32bit 环境
        /// </summary>
        /// <returns></returns>
        private bool Is32BitProcess()
        {
            // True when either the operating system or the process is 32-bit; only a 64-bit
            // process on a 64-bit operating system gives false.
            return !Environment.Is64BitOperatingSystem || !Environment.Is64BitProcess;
        }

        /// <summary>
        /// 检查是否安装 brariVel 旧版。如果已经安装，加载以保证插件可用。
        /// </summary>
        /// <returns></returns>
        private bool IsIngitInstalled()
        {
            // The 32-bit registry view is chosen explicitly, so a 32-bit and a 64-bit process both
            // read the same registration.
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(
                Microsoft.Win32.RegistryHive.ClassesRoot,
                Microsoft.Win32.RegistryView.Registry32);

            Microsoft.Win32.RegistryKey ingitKey = registryKey.OpenSubKey(
                   Resources.IngitRegisterFactoryInProcServer32, false);

            // A missing key means no registration, so the check fails before any path or version
            // is read.
            if (ingitKey == null)
                return false;

            // Ingit 安装路径
            string ingitPath = ingitKey.GetValue(null).ToString();

            // 检查 Ingit32.ocx 文件存在么
            if (!System.IO.File.Exists(ingitPath))
                return false;

            // ingit版本检查
            System.Diagnostics.FileVersionInfo fileVersionInfo =
                System.Diagnostics.FileVersionInfo.GetVersionInfo(ingitPath);
            // The major part must be 2 and the minor part 5, 6 or 7, so 2.5, 2.6 and 2.7 are
            // accepted.
            var version = fileVersionInfo.FileMinorPart;
            // 三个主版本 2.5, 2.6, 2.7 都可以
            if (fileVersionInfo.FileMajorPart != 2 || (version != 5 && version != 6 && version != 7))
                return false;

            return true;
        }
    }
}
