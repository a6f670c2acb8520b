using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    /// <summary>
    /// Either the settings built from a container, or an error code (with optional text).
    /// </summary>
    internal sealed class SettingsBuildResult
    {
        public SettingsBuildResult(ICustomSettings settings)
        {
            Settings = settings;
        }

        public SettingsBuildResult(SettingsBuildErrorCode errorCode, string errorText = null)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public ICustomSettings Settings { get; private set; }

        /// <summary>
        /// null when the settings were built.
        /// </summary>
        public SettingsBuildErrorCode? ErrorCode { get; private set; }

        public string ErrorText { get; private set; }
    }
}
