/*
 * Encodes report template DTOs and their collections into a serialization stream in the version-2
 * layout that ReportTemplateReader decodes. A single template is written with a version number in
 * front, while collection items are written without one.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Templates;

namespace Scout.Plugins.Core.Reports.Serialization.V2
{
    /// <summary>
    /// Сериализатор сущностей шаблонов отчетов
    /// </summary>
    /// <remarks>
    /// Поддерживает формат V2
    /// </remarks>
    public class ReportTemplateWriter
        : ICustomWriter<ReportTemplateDto>, ICustomWriter<ReportTemplateDtoCollection>
    {
        #region Public constants, enums

        /// <summary>
        /// Written before each single template; ReportTemplateReader accepts only this value, so
        /// changing it breaks reading unless the reader gains a matching case.
        /// </summary>
        public const int Version = 2;

        #endregion

        #region Implementation of ICustomWriter

        public void Write(SerializationStream stream, ReportTemplateDto data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteReportTemplateDto);
        }

        public void Write(SerializationStream stream, ReportTemplateDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteReportTemplateDtoCollection);
        }

        #endregion

        #region Private methods

        private void WriteReportTemplateDtoCollection(SerializationStream stream, ReportTemplateDtoCollection data)
        {
            // A null ReportTemplates array is written as an empty array, and its elements get no
            // version number, matching the reader's collection path.
            stream.WriteNullableArray(data.ReportTemplates ?? new ReportTemplateDto[0], WriteReportTemplateDto);
        }

        private void WriteReportTemplateDto(SerializationStream stream, ReportTemplateDto dto)
        {
            stream.Write(dto.Name);
            stream.Write(dto.Body);
            stream.Write(dto.Description);
            stream.Write(dto.ReportTemplateId);
            stream.Write(dto.ReportTypeId);
        }

        #endregion
    }
}
