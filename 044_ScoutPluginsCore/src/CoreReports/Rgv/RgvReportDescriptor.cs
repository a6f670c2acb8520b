/*
 * Describes a report type whose id is passed in: it targets many units, builds from raw or
 * computed data, can be scheduled but not quick-built, and its default template has no columns.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
    public class RgvReportDescriptor : IReportDescriptor
    {
        /// <summary>
        /// Supplied by the caller and copied into both the default template and the description, so
        /// this class serves whatever id it is constructed with.
        /// </summary>
        private readonly Guid _reportTypeId;

        public RgvReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }
        
        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return new ReportTargetInfoCollection(
                new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // The template Id is a fixed literal, so every call returns a new template with the
            // same Id; only ReportTypeId varies with the constructor argument.
            return new ReportSettingsTemplate
            {
                Id = Guid.Parse("00CBC1F3-6E0C-4406-8C08-0D7027312C77"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new RgvReportSettings(),
                ReportColumns = new ReportColumnCollection(GetDefaultColumns())
            };
        }

        public bool IsAvailalbleForQuickBuild()
        {
            return false;
        }

        /// <summary>
        /// Name and description come from the ReportGeoZones resource entries.
        /// </summary>
        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(
                _reportTypeId,
                Resources.ReportGeoZones_Name,
                Resources.ReportGeoZones_Description);
        }

        /// <summary>
        /// An empty array, so the default template's ReportColumnCollection starts with no columns.
        /// </summary>
        private static ReportColumn[] GetDefaultColumns()
        {
            return new ReportColumn[0];
        }

        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            return new ReadOnlyList<ReportDataSourceType>(new[]
            {
                ReportDataSourceType.RawData,
                ReportDataSourceType.ComputedData
            });
        }
    }
}
