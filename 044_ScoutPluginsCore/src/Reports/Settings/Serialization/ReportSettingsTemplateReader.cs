/*
 * Reads a ReportSettingsTemplate in any of three stored layouts, chosen by a leading version
 * number. When version control is off, the version 1 layout is assumed. Versions 1 and 2 read
 * report settings that still embed column settings, and read columns as a separate nullable block.
 * Version 3 reads settings without column data, reads columns directly, and wraps the whole
 * template in a nullable marker. Version 2 adds time zone and culture strings, which version 3
 * keeps.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V0;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    public class ReportSettingsTemplateReader: ICustomReader<ReportSettingsTemplate>
    {
        /// <summary>
        /// When true, the stream carries no version number and the version 1 layout is read
        /// straight away.
        /// </summary>
        private readonly bool _noVersionControl;

        /// <summary>
        /// Used for versions 1 and 2, whose settings block still contains column settings.
        /// </summary>
        private readonly ReportReader _reportObsoleteReader = new ReportReader(doContainColumnSettings: true);
        
        /// <summary>
        /// Used for version 3, where columns are stored apart from the settings.
        /// </summary>
        private readonly ReportReader _reportReader = new ReportReader(doContainColumnSettings: false);

        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        
        public ReportSettingsTemplateReader(bool noVersionControl = false, bool supportMultipleLogSources = true)
        {
            _noVersionControl = noVersionControl;
        }

        public ReportSettingsTemplate Read(DeserializationStream stream)
        {
            return ReadReportSettingsTemplate(stream);
        }

        private ReportSettingsTemplate ReadReportSettingsTemplate(DeserializationStream stream)
        {
            // With noVersionControl set, no Int32 is consumed, so the stream must already be
            // positioned at the template id.
            var version = _noVersionControl ? 1 : stream.ReadInt32();
            if(version == 1)
                return ReadReportSettingsTemplateV1(stream);

            if(version == 2)
                return ReadReportSettingsTemplateV2(stream);

            // Only version 3 has a nullable wrapper around the whole template. This mirrors
            // ReportSettingsTemplateWriter, which writes version 3 and then the template through
            // WriteNullableClass.
            if (version == 3)
                return stream.ReadNullableClass(ReadReportSettingsTemplateV3);

            // Any other number, such as 0 or 4, ends here with a SerializationException and
            // nothing more is read.
            throw new SerializationException("Unsupported version of ReportSettingsTemplate");
        }

        private ReportSettingsTemplate ReadReportSettingsTemplateV1(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            var reportTypeId = stream.ReadGuid();
            var name = stream.ReadString();
            // Settings are parsed against the report type id read just before. The order id, type
            // id, name, settings must match the order in which they were written.
            var reportSettings = _reportObsoleteReader.ReadReportSettings(stream, reportTypeId);
            // In versions 1 and 2, columns are a nullable block decoded through CustomSerializer
            // by ReadReportColumns.
            var reportColumns = stream.ReadNullableClass(ReadReportColumns);
            // Version 1 carries no time zone or culture strings, so those properties are not set
            // here.
            return new ReportSettingsTemplate
                {
                    Id = id,
                    ReportTypeId = reportTypeId,
                    Name = name,
                    ReportSettings = reportSettings,
                    ReportColumns = reportColumns
                };
        }

        private ReportColumnCollection ReadReportColumns(DeserializationStream stream)
        {
            // Used only by versions 1 and 2; it runs the shared columns reader through
            // CustomSerializer.
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        private ReportSettingsTemplate ReadReportSettingsTemplateV2(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            var reportTypeId = stream.ReadGuid();
            var name = stream.ReadString();
            var reportSettings = _reportObsoleteReader.ReadReportSettings(stream, reportTypeId);
            var reportColumns = stream.ReadNullableClass(ReadReportColumns);
            // Version 2 appends three strings in the order time zone, culture, UI culture. Reading
            // them in any other order would swap the values.
            var customTimezoneOlsonId = stream.ReadString();
            var customCultureName = stream.ReadString();
            var customUiCultureName = stream.ReadString();
            return new ReportSettingsTemplate
                {
                    Id = id,
                    ReportTypeId = reportTypeId,
                    Name = name,
                    ReportSettings = reportSettings,
                    ReportColumns = reportColumns,
                    CustomTimezoneOlsonId = customTimezoneOlsonId,
                    CustomCultureName = customCultureName,
                    CustomUiCultureName = customUiCultureName
                };
        }

        private ReportSettingsTemplate ReadReportSettingsTemplateV3(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            var reportTypeId = stream.ReadGuid();
            var name = stream.ReadString();
            var reportSettings = _reportReader.ReadReportSettings(stream, reportTypeId);
            // Version 3 reads columns straight through the columns reader with no nullable marker,
            // matching ReportColumnsWriter.Write on the writing side.
            var reportColumns = _reportColumnsReader.Read(stream);
            var customTimezoneOlsonId = stream.ReadString();
            var customCultureName = stream.ReadString();
            var customUiCultureName = stream.ReadString();
            return new ReportSettingsTemplate
            {
                Id = id,
                ReportTypeId = reportTypeId,
                Name = name,
                ReportSettings = reportSettings,
                ReportColumns = reportColumns,
                CustomTimezoneOlsonId = customTimezoneOlsonId,
                CustomCultureName = customCultureName,
                CustomUiCultureName = customUiCultureName
            };
        }
    }
}
