/*
 * Rebuilds a LicensingOperationResponse from a DeserializationStream by reading the success flag
 * and then the error text, the same order in which LicensingWriter writes them.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Licensing.Infrastructure.Serialization
{
    /// <summary>
    /// The reader.
    /// </summary>
    public class LicensingReader : ICustomReader<LicensingOperationResponse>
    {
        /// <summary>
        /// Read LicensingOperationResponse.
        /// </summary>
        /// <param name="stream"> The stream.</param>
        /// <returns> The result.</returns>
        public LicensingOperationResponse ReadLicensingOperationResponse(DeserializationStream stream)
        {
            // The field order is the wire format: a boolean first, then a string. Changing it here
            // without the same change in LicensingWriter misreads the stream.
            bool isSuccessful = stream.ReadBoolean();
            string errorDescription = stream.ReadString();

            LicensingOperationResponse res = new LicensingOperationResponse
            {
                IsSuccessful = isSuccessful,
                ErrorDescription = errorDescription
            };
            
            return res;
        }

        LicensingOperationResponse ICustomReader<LicensingOperationResponse>.Read(DeserializationStream stream)
        {
            // Uses ReadNullableClass to pair with WriteNullableClass in LicensingWriter; both
            // wrappers must stay matched for the framing to line up.
            return stream.ReadNullableClass<LicensingOperationResponse>(this.ReadLicensingOperationResponse);
        }
    }
}
