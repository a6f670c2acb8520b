/*
 * Repository contract with one operation, which submits a tile information collection and returns
 * an object operation response.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Metrics;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.Metrics
{
    /// <inheritdoc />
    public interface IMetricsRepository : IRepository
    {
        ObjectOperationResponse TilesInfo(TilesInfoDtoCollection tilesInfoCollection);
    }
}
