/*
 * Carries the list of data source types for a report server configuration. The list is set once in
 * the constructor and is not checked for null.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports
{
    public class ReportServerConfigurationDto
    {
        public ReportServerConfigurationDto(IReadOnlyList<ReportDataSourceType> dataSourceTypes)
        {
            DataSourceTypes = dataSourceTypes;
        }

        public IReadOnlyList<ReportDataSourceType> DataSourceTypes { get; private set; }
    }
}
