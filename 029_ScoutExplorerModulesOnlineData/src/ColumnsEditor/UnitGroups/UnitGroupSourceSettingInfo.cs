/*
 * Describes the unit group source setting to the settings infrastructure: its identifier, its
 * concrete type, a new default instance, the reader and writer that serialize it, and the view
 * info wrapper used to edit it.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.UnitGroupSources;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    public class UnitGroupSourceSettingInfo : ISettingInfo
    {
        public Guid SettingId
        {
            get { return UnitGroupSourceSetting.Id; }
        }

        public bool IsInDefaultView { get; set; } = false;

        public ICustomReader<ISetting> GetReader()
        {
            return new UnitGroupSourceSettingReader();
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return new UnitGroupSourceSettingWriter();
        }

        public Type SettingsType
        {
            get
            {
                return typeof (UnitGroupSourceSetting);
            }
        }

        /// <summary>
        /// A null setting is replaced by a new default instance; because of the as cast, a setting
        /// of any other type reaches the view info as null.
        /// </summary>
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            if (setting == null)
            {
                return new UnitGroupSourceSettingViewInfo(new UnitGroupSourceSetting());
            }
            return new UnitGroupSourceSettingViewInfo(setting as UnitGroupSourceSetting);
        }

        public ISetting GetDefaultSettings()
        {
            return new UnitGroupSourceSetting();
        }
    }
}
