/*
 * Holds an RFF report as a data source plus per-unit chart collections. The data source is exposed
 * both as a typed property and through the IDataSourceReport interface.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rff
{
    public class RffReport : IDataSourceReport
    {
        public RffReport(RffReportDataSource fuelRateSensorDataSource, RffReportUnitChartCollection[] charts)
        {
            DataSource = fuelRateSensorDataSource;
            Charts = charts;
        }

        public RffReport()
        {
        }

        [DataMember(EmitDefaultValue = false)]
        public RffReportUnitChartCollection[] Charts { get; set; }

        #region IDataSourceReport Members
        public RffReportDataSource DataSource { get; set; }

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            // A data source of any other type is stored as null here, because the as cast yields
            // null instead of throwing.
            set { DataSource = value as RffReportDataSource; }
        }
        #endregion
    }
}
