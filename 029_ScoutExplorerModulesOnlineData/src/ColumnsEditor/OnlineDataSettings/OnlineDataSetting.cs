/*
 * Holds one settings record: two time thresholds in seconds, three colors packed as Int32, and a
 * highlight switch with an opacity level. SettingWriter and SettingReader serialize it, and
 * OnlineDataSettingViewModel edits it.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{

    public class OnlineDataSetting : ISetting
    {
        public OnlineDataSetting()
        {
            // Default thresholds are 600 s (ten minutes) and 3600 s (one hour), so the delay
            // starts below the offline time, as the view model's validation requires.
            DelayTimeSeconds = 600.0;
            OfflineTimeSeconds = 3600.0;
            OnlineColor = 1355846399;
            DelayColor = 16777215;
            OfflineColor = 65535;
            HighlightOpacityLevel = 0.1;
            IsHighlightEnabled = true;
        }

        public double DelayTimeSeconds { get; set; }

        public double OfflineTimeSeconds { get; set; }

        public Int32 OnlineColor { get; set; }

        public Int32 DelayColor { get; set; }

        public Int32 OfflineColor { get; set; }

        public bool IsHighlightEnabled { get; set; }

        public double HighlightOpacityLevel { get; set; }

        public ISetting Clone()
        {
            // Every field is a value type, so this shallow copy does not share state with the
            // original.
            return (ISetting)MemberwiseClone();
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        public static Guid Id
        {
            get { return new Guid("{BF9EC6B3-52E7-49C1-95AC-94CBD889C5EE}"); }
        }

    }

}
