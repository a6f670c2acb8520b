using System;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// How a settings editor is listed in the settings window.
    /// </summary>
    public class StandardSettingViewInfo
    {
        public string Title { get; set; }

        public Uri Icon { get; set; }

        public int DisplayIndex { get; set; }
    }
}
