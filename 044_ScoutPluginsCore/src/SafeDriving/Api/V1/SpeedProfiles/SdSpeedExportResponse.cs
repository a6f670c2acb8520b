/*
 * Result of a speed-profile export: IsSuccess flags the outcome, ExportData holds the bundle, and
 * ErrorText is null when the caller omits it.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedExportResponse
    {
        public SdSpeedExportDto ExportData { get; private set; }
        public bool IsSuccess { get; private set; }
        public string ErrorText { get; private set; }

        public SdSpeedExportResponse(bool isSuccess, SdSpeedExportDto exportData, string errorText = null)
        {
            IsSuccess = isSuccess;
            ExportData = exportData;
            ErrorText = errorText;
        }
    }
}
