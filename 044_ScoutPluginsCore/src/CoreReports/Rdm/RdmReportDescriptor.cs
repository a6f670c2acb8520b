/*
 * Describes the Rdm report type to the host: its extension, a single-unit target, a name and
 * description from resources, a default template, and which features and data source types it
 * supports.
 */
using System;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportDescriptor : IReportDescriptor
    {
        private readonly Guid _reportTypeId;

        public RdmReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public Guid GetExtensionId()
        {
            return CoreScoutId.ExtensionId.Id;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            // The report targets exactly one unit.
            return new ReportTargetInfoCollection(
                new[]
                {
                    new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.One)
                });
        }

        public ReportDescription GetReportDescription()
        {
            // The id passed to the constructor is paired with the device-messages resource name
            // and description.
            return new ReportDescription(_reportTypeId, Resources.ReportDeviceMessages_Name, Resources.ReportDeviceMessages_Description);
        }

        public bool IsAvailalbleForQuickBuild()
        {
            return true;
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // The default template starts with no columns.
            var columns = new ReportColumn[0];

            // The template id is a fixed constant, so every call yields a template with the same
            // id; its settings are left null rather than set to an RdmReportSettings.
            return new ReportSettingsTemplate
            {
                Id = new Guid("29C2FAE4-6BBA-43ED-ACFB-80E84AF7E691"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = null,
                ReportColumns = new ReportColumnCollection(columns)
            };
        }

        public bool IsAvailalbleForScheduling()
        {
            // Unlike quick build, scheduling is turned off for this report.
            return false;
        }

        public System.Collections.Generic.IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // Raw data is the only source type offered.
            return new ReadOnlyList<ReportDataSourceType>(new []{ReportDataSourceType.RawData});
        }
    }
}
