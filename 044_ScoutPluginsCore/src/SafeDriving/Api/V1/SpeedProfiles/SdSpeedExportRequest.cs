/*
 * Names the speed profiles to export by integer id; the list is stored as given.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedExportRequest
    {
        public IReadOnlyList<int> ProfileIds { get; private set; }

        public SdSpeedExportRequest(IReadOnlyList<int> profileIds)
        {
            ProfileIds = profileIds;
        }
    }
}
