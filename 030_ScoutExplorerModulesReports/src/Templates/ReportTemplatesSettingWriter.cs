#region using

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

#endregion

namespace Scout.Explorer.Modules.Reports.Templates
{
    /// <summary>
    /// Производит запись настроек шаблонов отчетов клиента.
    /// </summary>
    public class ReportTemplatesSettingWriter : ICustomWriter<ReportTemplatesSetting>, ICustomWriter<ISetting>
    {
        #region fields

        /// <summary>
        /// Created once in the constructor and reused for every Write call.
        /// </summary>
        private readonly ReportSettingsTemplatesCollectionWriter _reportSettingsTemplatesCollectionWriter;

        #endregion fields

        #region methods        

        /// <summary>
        /// Записывает данные.
        /// </summary>
        /// <param name="stream">Поток записи.</param>
        /// <param name="data">Записываемые данные.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, ISetting data)
        {
            // Data that is not a ReportTemplatesSetting becomes null and fails in the typed
            // overload.
            Write(stream, data as ReportTemplatesSetting);
        }

        /// <exception cref="SerializationException">Вызывается, если не удалось записать настройки шаблонов отчетов в поток. </exception>
        /// <param name="item"> Записываемые настройки шаблонов отчетов. </param>
        /// <param name="stream"> Поток данных. </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, ReportTemplatesSetting item)
        {
            // A null item cannot be written, so this throws instead of writing an empty
            // collection.
            if (item == null)
            {
                throw new SerializationException();
            }
            // Arrays are passed by reference; nulls in them are left for the collection writer to
            // handle.
            var collection = new ReportSettingsTemplatesCollection
            {
                Templates = item.ReportTemplates,
                QuickBuildDefaultTemplateIds = item.QuickBuildDefaultTemplateIds,
            };

            _reportSettingsTemplatesCollectionWriter.Write(stream, collection);
        }

        #endregion
        #region initialization

        /// <summary>
        /// Создает новый экземпляр.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTemplatesSettingWriter()
        {
            _reportSettingsTemplatesCollectionWriter = new ReportSettingsTemplatesCollectionWriter();
        }

        #endregion initialization
    }
}
