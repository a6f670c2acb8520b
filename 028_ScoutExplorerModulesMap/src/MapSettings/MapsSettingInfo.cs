/*
 * Describes the map setting to the settings framework: its id (taken from MapsSetting.Id), its
 * type, defaults, the view info used to edit it, and a reader and writer. The reader and writer
 * are created once per instance and returned on every call.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Map.MapSettings
{
    public class MapsSettingInfo : ISettingInfo
    {
        private readonly MapsSettingsWriter _writer;
        private readonly MapsSettingsReader _reader;

        public MapsSettingInfo()
        {
            _writer = new MapsSettingsWriter();
            _reader = new MapsSettingsReader();
        }

        #region ISettingInfo Members

        public Guid SettingId
        {
            get { return MapsSetting.Id; }
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private bool _isInDefaultView;
        public bool IsInDefaultView
        {
            get { return _isInDefaultView; }
            set { _isInDefaultView = value; }
        }

        public ICustomReader<ISetting> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return _writer;
        }

        public Type SettingsType
        {
            get { return typeof(MapsSetting); }
        }

        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting gets a fresh default MapsSetting. A non-null setting of another type
            // becomes null through the as cast and is passed on as null.
            return setting == null ? new MapsSettingViewInfo(new MapsSetting()) : new MapsSettingViewInfo(setting as MapsSetting);
        }

        public ISetting GetDefaultSettings()
        {
            return new MapsSetting();
        }

        #endregion
    }
}
