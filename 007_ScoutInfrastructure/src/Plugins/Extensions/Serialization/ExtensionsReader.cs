/*
 * Deserializes extension descriptions from a DeserializationStream for three ICustomReader
 * interfaces: a bare ScoutId, a single ExtensionInfo and an ExtensionInfo array. The single and
 * array forms both go through the stream's nullable helpers, with ReadExtensionInfo building each
 * element.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Plugins.Extensions.Serialization
{
    public class ExtensionsReader : ICustomReader<ExtensionInfo>,
                                    ICustomReader<ExtensionInfo[]>,
                                    ICustomReader<ScoutId>
                                    
    {
        private static ExtensionInfo ReadExtensionInfo(DeserializationStream stream)
        {
            // Initializer assignments run top to bottom, so the read order is Id, Name, Title,
            // Description, the order ExtensionsWriter writes; changing only one side shifts every
            // later field.
            var nullable = new ExtensionInfo()
            {
                Id = stream.ReadScoutId(),
                Name = stream.ReadString(),
                Title = stream.ReadString(),
                Description = stream.ReadString(),
            };
            return nullable;
        }

        ScoutId ICustomReader<ScoutId>.Read(DeserializationStream stream)
        {
            return stream.ReadScoutId();
        }

        ExtensionInfo ICustomReader<ExtensionInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadExtensionInfo);
        }

        ExtensionInfo[] ICustomReader<ExtensionInfo[]>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableArray(ReadExtensionInfo);
        }


    }
}
