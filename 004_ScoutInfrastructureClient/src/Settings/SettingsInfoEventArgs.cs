using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// The editors the settings window is asked to show.
    /// </summary>
    public class SettingsInfoEventArgs : EventArgs
    {
        public IList<SettingInfoParams> SettingInfoParams { get; } = new List<SettingInfoParams>();
    }
}
