/*
 * Holds a chart request together with the report identifier and unit number it goes with.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports
{
    using System;
    using Scout.Plugins.Core.Client.Charts;

    public class ReportCharts
    {
        public Guid ReportId { get; set; }

        public int UnitId { get; set; }

        public ChartsRequest ChartsRequest { get; set; }
    }
}
