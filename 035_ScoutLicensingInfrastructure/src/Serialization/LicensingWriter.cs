/*
 * Writes a LicensingOperationResponse to a SerializationStream as a boolean success flag followed
 * by the error description, the layout that LicensingReader expects.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Licensing.Infrastructure.Serialization
{
    /// <summary>
    /// The writer.
    /// </summary>
    public class LicensingWriter : ICustomWriter<LicensingOperationResponse>
    {
        /// <summary>
        /// Write LicensingOperationResponse.
        /// </summary>
        /// <param name="stream"> The stream.</param>
        /// <param name="response"> The data.</param>
        public void WriteLicensingOperationResponse(SerializationStream stream, LicensingOperationResponse response)
        {
            // The write order is the wire format, so any change here needs the same change in
            // LicensingReader.
            stream.Write(response.IsSuccessful);
            stream.Write(response.ErrorDescription);
        }

        void ICustomWriter<LicensingOperationResponse>.Write(SerializationStream stream, LicensingOperationResponse data)
        {
            // Goes through WriteNullableClass, which is matched by ReadNullableClass on the
            // reading side.
            stream.WriteNullableClass<LicensingOperationResponse>(data, this.WriteLicensingOperationResponse);
        }
    }
    
}
