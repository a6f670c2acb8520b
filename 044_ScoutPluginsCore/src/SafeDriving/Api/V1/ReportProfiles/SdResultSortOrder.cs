/*
 * Sort order of results by total score, ascending or descending.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
    public enum SdResultSortOrder
    {
        Unknown = 0,
        TotalScoreAscending,
        TotalSсoreDescending,
    }
}
