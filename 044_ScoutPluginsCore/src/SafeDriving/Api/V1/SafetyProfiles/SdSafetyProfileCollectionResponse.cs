/*
 * Carries the result of a safety-profile list request: a success flag with optional error text,
 * whether more profiles may be added, and the profile list itself.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using System.Collections.Generic;

    public class SdSafetyProfileCollectionResponse
    {
        public bool CanAddProfiles { get; private set; }

        public IReadOnlyList<SdSafetyProfileDto> Profiles { get; private set; }

        public bool IsSuccess { get; private set; }

        public string ErrorText { get; private set; }

        /// <summary>
        /// errorText defaults to null so callers may omit it, and profiles is stored as given,
        /// including null.
        /// </summary>
        public SdSafetyProfileCollectionResponse(
            bool canAddProfiles,
            bool isSuccess,
            IReadOnlyList<SdSafetyProfileDto> profiles,
            string errorText = null)
        {
            this.CanAddProfiles = canAddProfiles;
            this.IsSuccess = isSuccess;
            this.Profiles = profiles;
            this.ErrorText = errorText;
        }
    }
}
