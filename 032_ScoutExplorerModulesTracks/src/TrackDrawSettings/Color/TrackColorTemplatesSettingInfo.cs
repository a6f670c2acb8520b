using System;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// Info for track color settings
    /// </summary>
    public class TrackColorTemplatesSettingInfo : ISettingInfo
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
            get { return TrackColorTemplatesSetting.Id; }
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
            // A new reader and writer are created on each call, so callers need not share them.
            return new TrackColorTemplatesSettingReader();
        }

        /// <summary>
        /// Returns a <see cref="ICustomWriter{T}"/> for the settings
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomWriter<ISetting> GetWriter()
        {
            return new TrackColorTemplatesSettingWriter();
        }

        /// <summary>
        /// Type of the settings
        /// </summary>
        public Type SettingsType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(TrackColorTemplatesSetting); }
        }

        /// <summary>
        /// Get the <see cref="TrackColorTemplatesSettingViewInfo"/> for the setting
        /// </summary>
        /// <param name="setting">The setting</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting still yields a view info, backed by an empty setting whose Templates
            // array is null.
            if (setting == null)
            {
                return new TrackColorTemplatesSettingViewInfo(new TrackColorTemplatesSetting());
            }

            // A setting of another type becomes null through the cast and is passed on as null.
            return new TrackColorTemplatesSettingViewInfo(setting as TrackColorTemplatesSetting);
        }

        /// <summary>
        /// Provides default settings
        /// </summary>
        /// <returns>The default template</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting GetDefaultSettings()
        {
            // The template's Id is Guid.Empty here, so the default id and the only template's id
            // are both Guid.Empty and still match.
            var defaultTemplate = new TrackColorSettingsTemplate();
            var result = new TrackColorTemplatesSetting();
            result.Templates = new[] 
            {
                defaultTemplate
            };
            result.DefaultTemplateId = defaultTemplate.Id;
            return result;
        }
    }
}
