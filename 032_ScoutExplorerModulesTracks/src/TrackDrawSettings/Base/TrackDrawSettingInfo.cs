using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    /// <summary>
    /// Info for track drawing settings
    /// </summary>
    public class TrackDrawSettingInfo : ISettingInfo
    {
        #region Private Fields

        private bool _isInDefaultView;

        #endregion

        /// <summary>
        /// Setting id
        /// </summary>
        public Guid SettingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TrackDrawSetting.Id; }
        }

        /// <summary>
        /// If true the setting will exist in default view
        /// </summary>
        public bool IsInDefaultView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isInDefaultView; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isInDefaultView = value; }
        }

        /// <summary>
        /// Returns a <see cref="ICustomReader{T}"/> for the settings
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomReader<ISetting> GetReader()
        {
            return new TrackDrawSettingReader();
        }

        /// <summary>
        /// Returns a <see cref="ICustomWriter{T}"/> for the settings
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomWriter<ISetting> GetWriter()
        {
            return new TrackDrawSettingWriter();
        }

        /// <summary>
        /// Type of the settings
        /// </summary>
        public Type SettingsType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(TrackDrawSetting); }
        }

        /// <summary>
        /// Get the setting view info for the setting
        /// </summary>
        /// <param name="setting">The setting</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            if (setting == null)
            {
                // A null setting still yields a view info, backed by a setting with default
                // values.
                return new TrackDrawSettingViewInfo(new TrackDrawSetting());
            }

            // A setting of another type becomes null through the cast and is passed on as null.
            return new TrackDrawSettingViewInfo(setting as TrackDrawSetting);
        }

        /// <summary>
        /// Provides default settings
        /// </summary>
        /// <returns>The default setting</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting GetDefaultSettings()
        {
            // Each call returns a new instance, so callers may change it without affecting others.
            return new TrackDrawSetting();
        }
    }
}
