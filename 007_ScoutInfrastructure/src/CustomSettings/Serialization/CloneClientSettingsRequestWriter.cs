/*
 * Writes a CloneClientSettingsRequest as a nullable class tagged with version 1, source account id
 * first and destination second.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.CustomSettings.Serialization
{
    public class CloneClientSettingsRequestWriter : ICustomWriter<CloneClientSettingsRequest>
    {
        /// <summary>
        /// Raising this needs a matching case in CloneClientSettingsRequestReader, which throws on
        /// any version but 1.
        /// </summary>
        private const byte Version = 1;

        void ICustomWriter<CloneClientSettingsRequest>.Write(SerializationStream stream, CloneClientSettingsRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteCloneClientSettingsRequest);
        }

        private static void WriteCloneClientSettingsRequest(SerializationStream stream, CloneClientSettingsRequest data)
        {
            stream.Write(data.SourceAccountId);
            stream.Write(data.DestinationAccountId);
        }
    }
}
