/*
 * Describes the view setting to the settings infrastructure. Its id and type come from
 * ViewSetting, and reading and writing go through ViewSettingReader and ViewSettingWriter. A null
 * setting is replaced by a fresh ViewSetting before it is wrapped for editing.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Settings.ViewSettings;

namespace Scout.Plugins.Core.Client.Explorer.VewSettings
{
    public class ViewSettingInfo : ISettingInfo
    {
        public Guid SettingId
        {
            get { return ViewSetting.Id; }
        }

        public bool IsInDefaultView { get; set; }

        public ICustomReader<ISetting> GetReader()
        {
            return new ViewSettingReader();
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return new ViewSettingWriter();
        }

        public Type SettingsType
        {
            get { return typeof (ViewSetting); }
        }

        /// <summary>
        /// settingParams is ignored. A setting of another type becomes null through the as cast and
        /// is passed on as null.
        /// </summary>
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            if (setting == null)
                return new ViewSettingViewInfo(new ViewSetting());

            return new ViewSettingViewInfo(setting as ViewSetting);
        }

        public ISetting GetDefaultSettings()
        {
            // Defaults are whatever the parameterless ViewSetting constructor gives; no property
            // is overridden here.
            return new ViewSetting
                   {
                   };
        }
    }
}
