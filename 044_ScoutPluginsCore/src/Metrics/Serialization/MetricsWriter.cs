/*
 * Encodes a TilesInfoDtoCollection as a collection of provider name and tile count pairs, the
 * layout MetricsReader reads back.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Metrics.Serialization
{
    public sealed class MetricsWriter : ICustomWriter<TilesInfoDtoCollection>
    {
        public void Write(SerializationStream stream, TilesInfoDtoCollection data)
        {
            stream.WriteCollection(data.TilesInfoDtos, WriteTilesInfoDto);
        }

        private static void WriteTilesInfoDto(SerializationStream stream, TilesInfoDto data)
        {
            // A null entry returns without writing either field.
            if (data == null) return;
            
            stream.Write(data.ProviderName);
            stream.Write(data.TilesCount);
        }
    }
}
