using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    /// <summary>
    /// GridProfilesSetting info.
    /// </summary>
    public class GridProfilesSettingInfo : ISettingInfo
    {
        /// <summary>
        /// Not shown in the default view unless a caller sets it.
        /// </summary>
        private bool _isInDefaultView = false;

        /// <summary>
        /// Setting id.
        /// </summary>
        public Guid SettingId { get { return GridProfilesSetting.Id; } }

        /// <summary>
        /// Whether the setting is shown in the default view.
        /// </summary>
        public bool IsInDefaultView
        {
            get { return _isInDefaultView; }
            set { _isInDefaultView = value; }
        }

        /// <summary>
        /// Gets the setting reader.
        /// </summary>
        public ICustomReader<ISetting> GetReader()
        {
            return new GridProfilesSettingReader();
        }

        /// <summary>
        /// Gets the setting writer.
        /// </summary>
        public ICustomWriter<ISetting> GetWriter()
        {
            return new GridProfileSettingWriter();
        }

        /// <summary>
        /// Type of the setting.
        /// </summary>
        public Type SettingsType { get { return typeof(GridProfilesSetting); } }

        /// <summary>
        /// Gets the view info for the setting.
        /// </summary>
        public SettingViewInfo GetSettingViewInfo(Scout.Infrastructure.Client.Settings.ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting gets a view over a fresh default setting, so the view always has an
            // object to edit.
            if (setting == null)
                return new GridProfilesSettingViewInfo(new GridProfilesSetting(), settingParams);

            // A setting of another type becomes null through the cast and is passed on as null.
            return new GridProfilesSettingViewInfo(setting as GridProfilesSetting, settingParams);
        }

        /// <summary>
        /// Gets the default setting.
        /// </summary>
        public ISetting GetDefaultSettings()
        {
            return new GridProfilesSetting();
        }
    }
}
