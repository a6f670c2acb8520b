/*
 * Reads a CloneClientSettingsRequest that CloneClientSettingsRequestWriter wrote with a version
 * byte. Only version 1 is understood, and any other version throws SerializationException.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.CustomSettings.Serialization
{
    public class CloneClientSettingsRequestReader : ICustomReader<CloneClientSettingsRequest>
    {
        CloneClientSettingsRequest ICustomReader<CloneClientSettingsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadCloneClientSettingsRequest);
        }

        private static CloneClientSettingsRequest ReadCloneClientSettingsRequest(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadCloneClientSettingsRequestV1(stream);

                default:
                    throw new SerializationException();
            }
        }       

        /// <summary>
        /// Whatever the local names, the first Int32 is passed as the constructor's sourceAccountId
        /// and the second as destinationAccountId. This matches the writer, which writes source
        /// then destination.
        /// </summary>
        private static CloneClientSettingsRequest ReadCloneClientSettingsRequestV1(DeserializationStream stream)
        {
            int destinationAccountId = stream.ReadInt32();
            int sourceAccountId = stream.ReadInt32();

            return new CloneClientSettingsRequest(destinationAccountId, sourceAccountId);
        }
    }
}
