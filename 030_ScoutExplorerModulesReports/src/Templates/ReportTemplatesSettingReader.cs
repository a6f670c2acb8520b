#region using

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings.Serialization;

#endregion

namespace Scout.Explorer.Modules.Reports.Templates
{
    /// <summary>
    /// Производит чтение настроек шаблонов отчетов.
    /// </summary>
    public class ReportTemplatesSettingReader : ICustomReader<ReportTemplatesSetting>
    {
        #region fields

        /// <summary>
        /// Created once in the constructor and reused for every Read call.
        /// </summary>
        private readonly ReportSettingsTemplatesCollectionReader _reportSettingsTemplateReader;

        #endregion fields
        #region methods
        /// <summary>
        /// Читает данные из потока.
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        /// <returns>Прочитанные данные.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTemplatesSetting Read(DeserializationStream stream)
        {
            // Thin wrapper so the public Read keeps the interface shape.
            return ReadTemplatesSetting(stream);
        }

        /// <summary>
        /// Читает данные шаблонов отчетов из потока.
        /// </summary>
        /// <param name="stream">Поток, содержащий данные шаблонов отчетов.</param>
        /// <returns>Объект настроек шаблонов отчетов.</returns>
        /// <exception cref="SerializationException">Вызывается, если не удалось прочитать настройки шаблонов.</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ReportTemplatesSetting ReadTemplatesSetting(DeserializationStream stream)
        {
            // The arrays and map from the collection are taken over as they are, without copying.
            var templatesCollection = _reportSettingsTemplateReader.Read(stream);
            // A null collection is treated as a failed read rather than as empty settings.
            if (templatesCollection == null)
            {
                throw new SerializationException();
            }
            // Only templates and quick-build defaults are carried over; nothing else is read.
            return new ReportTemplatesSetting
            {
                ReportTemplates = templatesCollection.Templates,
                QuickBuildDefaultTemplateIds = templatesCollection.QuickBuildDefaultTemplateIds,
            };
        }
        #endregion methods

        #region initialization

        /// <summary>
        /// Инициализирует новый экземпляр.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTemplatesSettingReader()
        {
            _reportSettingsTemplateReader = new ReportSettingsTemplatesCollectionReader();
        }

        #endregion initialization
    }
}
