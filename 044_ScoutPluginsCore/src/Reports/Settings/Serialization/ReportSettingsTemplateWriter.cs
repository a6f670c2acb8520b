/*
 * Writes a ReportSettingsTemplate in the version 3 layout. The version number comes first, then a
 * nullable marker, and for a non-null template its ids, name, settings, columns and three locale
 * strings. The field order here must stay in step with ReadReportSettingsTemplateV3 in
 * ReportSettingsTemplateReader.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V0;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    public class ReportSettingsTemplateWriter : ICustomWriter<ReportSettingsTemplate>
    {
        /// <summary>
        /// A layout change needs a new number and a matching branch in the reader, which throws on
        /// unknown versions.
        /// </summary>
        public const int Version = 3;
        
        private readonly ReportWriter _reportWriter = new ReportWriter();

        private readonly ReportColumnsWriter _columnsWriter = new ReportColumnsWriter();

        public void Write(SerializationStream stream, ReportSettingsTemplate template)
        {
            // The version is written even for a null template, so the reader always finds it
            // before the null marker.
            stream.Write(Version);
            stream.WriteNullableClass(template, WriteReportTemplate);
        }

        private void WriteReportTemplate(SerializationStream stream, ReportSettingsTemplate template)
        {
            stream.Write(template.Id);
            stream.Write(template.ReportTypeId);
            stream.Write(template.Name);
            _reportWriter.WriteReportSettings(stream, template.ReportTypeId, template.ReportSettings);
            _columnsWriter.Write(stream, template.ReportColumns);
            stream.Write(template.CustomTimezoneOlsonId);
            stream.Write(template.CustomCultureName);
            stream.Write(template.CustomUiCultureName);
        }
    }
}
