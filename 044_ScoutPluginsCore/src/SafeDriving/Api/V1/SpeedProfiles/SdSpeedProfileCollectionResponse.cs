/*
 * Carries the result of fetching full speed profiles: a success flag, the profile list, whether
 * more profiles may be added, and optional error text.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedProfileCollectionResponse
    {
        public bool CanAddProfiles { get; private set; }
        public IReadOnlyList<SdSpeedProfileDto> Profiles { get; private set; }
        public bool IsSuccess { get; private set; }
        public string ErrorText { get; private set; }
        /// <summary>
        /// errorText defaults to null, so a success response can leave it out.
        /// </summary>
        public SdSpeedProfileCollectionResponse(bool canAddProfiles, bool isSuccess, IReadOnlyList<SdSpeedProfileDto> profiles, string errorText = null)
        {
            CanAddProfiles = canAddProfiles;
            IsSuccess = isSuccess;
            Profiles = profiles;
            ErrorText = errorText;
        }
    }
}
