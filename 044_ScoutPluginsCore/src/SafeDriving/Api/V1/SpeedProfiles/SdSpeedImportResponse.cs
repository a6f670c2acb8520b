/*
 * Reports a speed-profile import: a boolean Result plus info records for the imported profiles,
 * both stored as the constructor receives them.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedImportResponse
    {
        public bool Result { get; private set; }
        public IReadOnlyCollection<SdSpeedProfileInfoDto> ImportedProfiles { get; private set; }

        public SdSpeedImportResponse(bool result, IReadOnlyCollection<SdSpeedProfileInfoDto> importedProfiles)
        {
            Result = result;
            ImportedProfiles = importedProfiles;
        }
    }
}
