using System;

namespace Scout.Infrastructure.Client.Settings
{
    public class SettingInfoParams
    {
        public Guid Id { get; set; }

        public SettingViewInfo SettingViewInfo { get; set; }
    }
}
