/*
 * Immutable carriers for tile metrics: TilesInfoDto pairs a provider name with a tile count, and
 * TilesInfoDtoCollection wraps a read-only list of them for the reader, the writer and the
 * repository.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Metrics
{
    public sealed class TilesInfoDto
    {
        public readonly int TilesCount;

        public readonly string ProviderName;

        public TilesInfoDto(
            string providerName, 
            int tilesCount)
        {
            ProviderName = providerName;
            TilesCount = tilesCount;
        }
    }

    public sealed class TilesInfoDtoCollection
    {
        public readonly IReadOnlyCollection<TilesInfoDto> TilesInfoDtos;

        public TilesInfoDtoCollection(IReadOnlyCollection<TilesInfoDto> tilesInfoDtos)
        {
            // A null argument becomes an empty list, so TilesInfoDtos is never null and the writer
            // can enumerate it without a check.
            TilesInfoDtos = tilesInfoDtos ?? new ReadOnlyList<TilesInfoDto>();
        }
    }
}
