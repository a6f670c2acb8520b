/*
 * Serializes extension descriptions to a SerializationStream for three ICustomWriter interfaces: a
 * bare ScoutId, one ExtensionInfo and an ExtensionInfo array. The latter two go through the
 * stream's nullable helpers, with WriteExtensionInfo writing each element.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Plugins.Extensions.Serialization
{
    public class ExtensionsWriter : ICustomWriter<ExtensionInfo>,
                                    ICustomWriter<ExtensionInfo[]>,
                                    ICustomWriter<ScoutId>
    {
        private void WriteExtensionInfo(SerializationStream stream, ExtensionInfo extensionInfo)
        {
            stream.Write(extensionInfo.Id);
            stream.Write(extensionInfo.Name);
            stream.Write(extensionInfo.Title);
            stream.Write(extensionInfo.Description);
        }

        /// <summary>
        /// Public rather than explicit, so this method can also be called directly on an
        /// ExtensionsWriter.
        /// </summary>
        public void Write(SerializationStream stream, ScoutId data)
        {
            stream.Write(data);
        }

        void ICustomWriter<ExtensionInfo>.Write(SerializationStream stream, ExtensionInfo data)
        {
            stream.WriteNullableClass(data, WriteExtensionInfo);
        }

        void ICustomWriter<ExtensionInfo[]>.Write(SerializationStream stream, ExtensionInfo[] data)
        {
            // A null array is replaced by an empty one first, so it is written as an array of zero
            // elements.
            stream.WriteNullableArray(data ?? new ExtensionInfo[0], WriteExtensionInfo);
        }



    }
}
