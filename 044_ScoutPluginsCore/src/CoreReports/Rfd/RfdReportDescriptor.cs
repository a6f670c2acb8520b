/*
 * Describes the report type to the host. It targets many units, can be built quickly and
 * scheduled, reads raw or computed data, and offers a default template. The type id passed to the
 * constructor is stamped onto both the default template and the description, so both name the same
 * report type. Every call builds fresh objects, so callers can change what they get back without
 * affecting later calls.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdReportDescriptor: IReportDescriptor
    {
        private readonly Guid _reportTypeId;

        public RfdReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            // A single target entry: units, with cardinality Many.
            return new ReportTargetInfoCollection(new[] { new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many) });
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // The template id is a fixed Guid, so every call yields a template with the same id.
            // Only NeedShowCharts is set, so the other settings flags start false and no
            // consumption sensor is selected.
            return new ReportSettingsTemplate
            {
                Id = new Guid("81A5F84F-4B2F-415C-946D-22BB779B9570"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new RfdReportSettings { NeedShowCharts = true },
                ReportColumns = new ReportColumnCollection(GetDefaultColumns())
            };
        }

        public bool IsAvailalbleForQuickBuild()
        {
            return true;
        }

        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(_reportTypeId, Resources.ReportFuel_Name, Resources.ReportFuel_Description);
        }

        private static ReportColumn[] GetDefaultColumns()
        {
            // Six columns in the order Time, Event, Volume, Before, After, Address, each created
            // with true as its third argument.
            return new[]
            {
                new ReportColumn("Time", Resources.Reports_FuelReportTimeColumnHeader, true),
                new ReportColumn("Event", Resources.Reports_FuelReportEventColumnHeader, true),
                new ReportColumn("Volume", Resources.Reports_FuelReportVolumeColumnHeader, true),
                new ReportColumn("Before", Resources.Reports_FuelReportBeforeColumnHeader, true),
                new ReportColumn("After", Resources.Reports_FuelReportAfterColumnHeader, true),
                new ReportColumn("Address",Resources.Reports_FuelReportAddressColumnHeader, true)
            };
        }

        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // Both raw and computed data are offered as sources.
            return new ReadOnlyList<ReportDataSourceType>(new[]
            {
                ReportDataSourceType.RawData,
                ReportDataSourceType.ComputedData
            });
        }
    }
}
