/*
 * Represents a custom report whose data source is created, stamped with the current UTC time, when
 * the report is constructed, and exposes that source both as its own type and through the general
 * data source interface.
 */
using System;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    public class CustomReport : IDataSourceReport, IReport
    {
        #region Public properties

        public CustomReportDataSource DataSource { get; set; }

        #endregion

        #region Public constructors

        public CustomReport()
        {
            DataSource = new CustomReportDataSource { CreatedDateUtc = DateTime.UtcNow };
        }

        #endregion

        #region Implementation of IDataSourceReport

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            // A value that is not a CustomReportDataSource, or is null, leaves DataSource null,
            // because the as cast yields null instead of throwing.
            set { DataSource = value as CustomReportDataSource; }
        }

        #endregion
    }
}
