/*
 * Wraps an SdSpeedExportDto as the payload to import, reusing the export bundle's shape.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedImportRequest
    {
        public SdSpeedExportDto ImportData { get; private set; }

        public SdSpeedImportRequest(SdSpeedExportDto importData)
        {
            ImportData = importData;
        }
    }
}
