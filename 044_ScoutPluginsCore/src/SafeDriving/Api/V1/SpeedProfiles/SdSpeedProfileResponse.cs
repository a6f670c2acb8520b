/*
 * Wraps one SdSpeedProfileDto with a success flag and optional error text, all fixed when it is
 * built.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedProfileResponse
    {
        public SdSpeedProfileDto Profile { get; private set; }
        public bool IsSuccess { get; private set; }
        public string ErrorText { get; private set; }
        /// <summary>
        /// errorText is optional and defaults to null.
        /// </summary>
        public SdSpeedProfileResponse(bool isSuccess, SdSpeedProfileDto profile, string errorText = null)
        {
            IsSuccess = isSuccess;
            Profile = profile;
            ErrorText = errorText;
        }
    }
}
