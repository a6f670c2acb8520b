using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    /// <summary>
    /// Lookup of the V7 settings. No settings are registered: their only reader is the fuel-level
    /// expert-mode window, which is not built, so every lookup gives null and callers keep their
    /// current values.
    /// </summary>
    public sealed class IxvozoV7InfoController
    {
        private static readonly IxvozoV7InfoController _instance = new IxvozoV7InfoController();

        public static IxvozoV7InfoController Instance => _instance;

        /// <summary>
        /// Called when the fuel module is plugged; there is nothing to register.
        /// </summary>
        public void Init()
        {
        }

        public ISettingInfo GetSettingInfo(string settingId) => null;
    }
}
