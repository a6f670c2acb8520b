/*
 * Describes the scheduler mail content setting to the settings infrastructure. It gives the
 * setting's id and type, a default instance, a view-info object built around a given setting, and
 * the serializer pair. The reader and writer are created once in the constructor, and that same
 * pair is handed out on every GetReader and GetWriter call. IsInDefaultView is only stored here
 * for callers to set and read.
 */
#region using

using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

#endregion

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    internal class SchedulerMailContentSettingInfo : ISettingInfo
    {
        #region fields

        /// <summary>
        /// Created once per info object. GetReader returns this same instance each time, so the
        /// reader is shared by every caller of this info object.
        /// </summary>
        private readonly SchedulerMailContentSettingReader _reader;
        private readonly SchedulerMailContentSettingWriter _writer;
        /// <summary>
        /// Plain flag with no logic attached in this class; its meaning is set by whoever assigns
        /// it.
        /// </summary>
        private bool _isInDefaultView;

        #endregion

        #region init

        /// <summary>
        ///   Создает новый экземпляр.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SchedulerMailContentSettingInfo()
        {
            _reader = new SchedulerMailContentSettingReader();
            _writer = new SchedulerMailContentSettingWriter();
        }

        #endregion

        #region properties

        /// <summary>
        ///   Идентификатор настроек.
        /// </summary>
        public Guid SettingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SchedulerMailContentSetting.Id; }
        }


        /// <summary>
        ///   Признак того, что настройки находятся в представлении по умолчанию
        /// </summary>
        public bool IsInDefaultView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isInDefaultView; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isInDefaultView = value; }
        }

        #endregion

        #region methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomReader<ISetting> GetReader()
        {
            return _reader;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomWriter<ISetting> GetWriter()
        {
            return _writer;
        }

        /// <summary>
        ///   Тип настроек
        /// </summary>
        public Type SettingsType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(SchedulerMailContentSetting); }
        }

        /// <summary>
        ///   Получить информацию для отображения настроек.
        /// </summary>
        /// <param name="settingParams">Параметры сведения настроек</param>
        /// <param name="setting">Актуальные настройки</param>
        /// <returns>Отображение настроек</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // The `as` cast yields null for a null setting or one of another type, and that null
            // is passed to the view info together with settingParams, which may itself be null.
            return new SchedulerMailContentSettingViewInfo(setting as SchedulerMailContentSetting, settingParams);
        }

        /// <summary>
        ///   Создать настройки по умолчанию.
        /// </summary>
        /// <returns>Настройки по умолчанию</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting GetDefaultSettings()
        {
            // The default has null MailTemplates and a null DefaultTemplateId; Clone later
            // normalizes the null array to an empty one.
            return new SchedulerMailContentSetting();
        }

        #endregion
    }
}
