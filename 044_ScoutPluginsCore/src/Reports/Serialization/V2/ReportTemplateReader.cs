/*
 * Decodes report template DTOs from a deserialization stream. A single template is read through a
 * version byte, and only version 2 is accepted. A collection has no version byte of its own: each
 * element is read directly in the version-2 layout. The field layout mirrors ReportTemplateWriter,
 * so the two must change together.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Templates;

namespace Scout.Plugins.Core.Reports.Serialization.V2
{
    public sealed class ReportTemplateReader
        : ICustomReader<ReportTemplateDto>, ICustomReader<ReportTemplateDtoCollection>
    {
        #region Implementation of ICustomReader

        ReportTemplateDto ICustomReader<ReportTemplateDto>.Read(DeserializationStream stream)
        {
            // The version byte read from the stream is passed on to ReadReportTemplateDto, which
            // accepts only 2.
            return stream.ReadNullableClassWithVersion(ReadReportTemplateDto);
        }

        ReportTemplateDtoCollection ICustomReader<ReportTemplateDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportTemplateDtoCollection);
        }

        #endregion

        #region Private methods

        private ReportTemplateDto ReadReportTemplateDto(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 2:
                    return ReadReportTemplateDtoV2(stream);

                default:
                    // Any version other than 2, including a newer one, stops the read here instead
                    // of guessing a layout.
                    throw new SerializationException();
            }
        }

        private ReportTemplateDtoCollection ReadReportTemplateDtoCollection(DeserializationStream stream)
        {
            // Elements carry no version byte, matching how ReportTemplateWriter writes collection
            // items.
            var collection = new ReportTemplateDtoCollection { ReportTemplates = stream.ReadNullableArray(ReadReportTemplateDtoV2) };
            return collection;
        }

        private ReportTemplateDto ReadReportTemplateDtoV2(DeserializationStream stream)
        {
            // The read order must match WriteReportTemplateDto: name, body, description, template
            // id as Int32, then type id as Guid. Reading in any other order misreads every later
            // field.
            var name = stream.ReadString();
            var body = stream.ReadByteArray();
            var description = stream.ReadString();
            var reportTemplateId = stream.ReadInt32();
            var reportTypeId = stream.ReadGuid();
            var dto = new ReportTemplateDto
            {
                Body = body,
                Description = description,
                Name = name,
                ReportTemplateId = reportTemplateId,
                ReportTypeId = reportTypeId,
            };
            return dto;
        }
        
        #endregion
    }
}
