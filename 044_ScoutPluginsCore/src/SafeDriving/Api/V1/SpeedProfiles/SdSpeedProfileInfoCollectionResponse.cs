/*
 * Has the same shape as the full-profile collection response but holds SdSpeedProfileInfoDto
 * items, with a success flag, an add-permission flag and optional error text.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedProfileInfoCollectionResponse
    {
        public bool CanAddProfiles { get; private set; }
        public IReadOnlyList<SdSpeedProfileInfoDto> Profiles { get; private set; }
        public bool IsSuccess { get; private set; }
        public string ErrorText { get; private set; }
        /// <summary>
        /// errorText defaults to null, and the profiles list is kept by reference.
        /// </summary>
        public SdSpeedProfileInfoCollectionResponse(bool canAddProfiles, bool isSuccess, IReadOnlyList<SdSpeedProfileInfoDto> profiles, string errorText = null)
        {
            CanAddProfiles = canAddProfiles;
            IsSuccess = isSuccess;
            Profiles = profiles;
            ErrorText = errorText;
        }
    }
}
