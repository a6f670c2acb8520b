/*
 * Registers the report templates setting with the settings infrastructure. It provides the
 * setting's id and type, an empty default instance, view info and the serializers. Each GetReader
 * and GetWriter call builds a new reader or writer instead of reusing one.
 */
#region using

using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

#endregion

namespace Scout.Explorer.Modules.Reports.Templates
{
    /// <summary>
    /// Представляет информацию о настройках шаблонов отчетов.
    /// </summary>
    public class ReportTemplatesSettingInfo : ISettingInfo
    {
        #region fields

        private bool _isInDefaultView;
        
        #endregion fields

        #region properties

        /// <summary>
        /// Возвращает идентификатор настроек.
        /// </summary>
        public Guid SettingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReportTemplatesSetting.Id; }
        }

        /// <summary>
        /// Возвращает или устанавливает признак того, что настройки находятся в представлении по умолчанию.
        /// </summary>
        public bool IsInDefaultView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isInDefaultView; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isInDefaultView = value; }
        }

        #endregion properties

        #region methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomReader<ISetting> GetReader()
        {
            // A new reader is made on each call, so no reader state is shared between reads.
            return new ReportTemplatesSettingReader();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICustomWriter<ISetting> GetWriter()
        {
            // The writer's ISetting overload casts with `as`, so a setting of another type reaches
            // the typed Write as null and throws SerializationException.
            return new ReportTemplatesSettingWriter();
        }

        public Type SettingsType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof (ReportTemplatesSetting); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting still gets a view, built over a fresh empty setting. A non-null
            // setting of another type becomes null through the `as` below.
            if (setting == null)
            {
                return new ReportTemplatesSettingViewInfo(new ReportTemplatesSetting());
            }

            return new ReportTemplatesSettingViewInfo(setting as ReportTemplatesSetting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting GetDefaultSettings()
        {
            // The default has null templates and a null map. Clone normalizes both to empty
            // collections.
            return new ReportTemplatesSetting();
        }

        #endregion methods
    }
}
