namespace Scout.Explorer.Modules.Reports.Controller
{
    /// <summary>
    /// Status icons of the report controller rows, as pack URIs into this assembly's images
    /// (beside the launcher button icons).
    /// </summary>
    public static class ReportController
    {
        public const string ReportIconStatusProcessing = "/Scout.Explorer.Modules.Reports;component/Resources/Images/report_status_processing.png";
        public const string ReportIconStatusBuilding = "/Scout.Explorer.Modules.Reports;component/Resources/Images/report_status_building.png";
        public const string ReportIconStatusSuccess = "/Scout.Explorer.Modules.Reports;component/Resources/Images/report_status_success.png";
        public const string ReportIconStatusFailed = "/Scout.Explorer.Modules.Reports;component/Resources/Images/report_status_failed.png";
    }
}
