/*
 * Registers the online-data setting with the settings framework. It ties the setting's Guid to its
 * concrete type, its default instance, its reader and writer pair, and the view info used to edit
 * it.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{

    public class OnlineDataSettingInfo : ISettingInfo
    {

        public Guid SettingId
        {
            get { return OnlineDataSetting.Id; }
        }

        public bool IsInDefaultView { get; set; }

        /// <summary>
        /// The reader and writer check the same version number, so they must change together.
        /// </summary>
        public ICustomReader<ISetting> GetReader()
        {
            return new SettingReader();
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return new SettingWriter();
        }

        public Type SettingsType
        {
            get { return typeof(OnlineDataSetting); }
        }

        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // With no stored setting, the editor opens on a fresh default instance instead of
            // null.
            if (setting == null)
            {
                return new OnlineDataSettingViewInfo(new OnlineDataSetting());
            }

            return new OnlineDataSettingViewInfo(setting as OnlineDataSetting);
        }

        public ISetting GetDefaultSettings()
        {
            return new OnlineDataSetting();
        }

    }

}
