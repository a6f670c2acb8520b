/*
 * Outcome of a forward-geocoding search, built only through two factories because the constructor
 * is private, so each instance is either a result or an error.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.ForwardGeocoding
{
    public class ForwardGeocodingResponse
    {
        public readonly IReadOnlyList<ForwardGeocodingPlaceInfo> PlacesInfo;
        public readonly ForwardGeocodingErrorCode? ErrorCode;
        public readonly string ErrorText;

        private ForwardGeocodingResponse(IReadOnlyList<ForwardGeocodingPlaceInfo> placesInfo, ForwardGeocodingErrorCode? errorCode, string errorText)
        {
            PlacesInfo = placesInfo;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        /// <summary>
        /// Success case: ErrorCode and ErrorText are both null; the reader chooses this factory
        /// when no error byte was present.
        /// </summary>
        public static ForwardGeocodingResponse FromResult(IReadOnlyList<ForwardGeocodingPlaceInfo> placeInfo)
        {
            return new ForwardGeocodingResponse(placeInfo, default(ForwardGeocodingErrorCode?), null);
        }

        /// <summary>
        /// Failure case: PlacesInfo is null, so callers must test ErrorCode before reading places.
        /// Because errorCode is nullable, passing null yields an instance with neither places nor a
        /// code.
        /// </summary>
        public static ForwardGeocodingResponse FromError(ForwardGeocodingErrorCode? errorCode, string errorText)
        {
            return new ForwardGeocodingResponse(null, errorCode, errorText);
        }
    }
}
