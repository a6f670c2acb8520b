/*
 * Plain data for template generation: a unit's id, name and state number, plus CustomReportData,
 * which bundles a report period, creation time, target type and units.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
    public class ReportTemplateUnit
    {
        public int Id { get; set; }
        public string UnitName { get; set; }
        public string StateNumber { get; set; }
    }

    public class CustomReportData
    {
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public string TargetType { get; set; }
        /// <summary>
        /// An array here, unlike the List in ReportTemplateRequest.
        /// </summary>
        public ReportTemplateUnit[] Units { get; set; }
    }
}
