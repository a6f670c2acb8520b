/*
 * Wraps a read-only list of column DTOs passed to the constructor and stores that list as given,
 * without copying it.
 */
namespace Scout.Plugins.Core.Reports.Settings
{
    public class ReportColumnCollectionDto
    {
        public System.Collections.Generic.IReadOnlyList<ReportColumnDto> ReportColumns
        {
            get;
            private set;
        }

        public ReportColumnCollectionDto(System.Collections.Generic.IReadOnlyList<ReportColumnDto> columns)
        {
            ReportColumns = columns;
        }
    }
}
