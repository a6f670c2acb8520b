/*
 * Declares a class with no members, so instances differ only by type.
 */
namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdReportUnitSummaryVisibilityMark
    {
    }
}
