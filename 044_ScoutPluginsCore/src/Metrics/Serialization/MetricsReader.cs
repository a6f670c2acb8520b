/*
 * Decodes a TilesInfoDtoCollection from a stream as a collection of entries, each holding a
 * provider name and then a 32-bit tile count.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Metrics.Serialization
{
    public sealed class MetricsReader : ICustomReader<TilesInfoDtoCollection>
    {
        /// <summary>
        /// Implemented explicitly, so Read can be called only through an
        /// ICustomReader&lt;TilesInfoDtoCollection&gt; reference.
        /// </summary>
        TilesInfoDtoCollection ICustomReader<TilesInfoDtoCollection>.Read(DeserializationStream stream)
        {
            return new TilesInfoDtoCollection(
                stream.ReadCollection(ReadTilesInfoDto));
        }

        private static TilesInfoDto ReadTilesInfoDto(DeserializationStream stream)
        {
            // The order must match MetricsWriter: the string comes first, then the Int32.
            var providerName = stream.ReadString();
            var tilesCount = stream.ReadInt32();

            return new TilesInfoDto(providerName, tilesCount);
        }
    }
}
