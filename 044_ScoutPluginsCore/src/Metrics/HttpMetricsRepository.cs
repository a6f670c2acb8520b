/*
 * Sends tile counts per provider to the metrics HTTP service. The constructor builds a proxy on
 * the metrics base URI and registers custom serialization for the request and response types.
 * TilesInfo then posts a collection to the tiles URI and returns the operation response.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Metrics.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Metrics
{
    /// <summary>
    /// Exposes the single reporting call, so callers can depend on the interface rather than on the
    /// HTTP class.
    /// </summary>
    public interface IHttpMetricsRepository : IRepository
    {
        ObjectOperationResponse TilesInfo(TilesInfoDtoCollection tilesInfoCollection);
    }

    public class HttpMetricsRepository : IHttpMetricsRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpMetricsRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.MetricsBase), false);
            
            var writer = new MetricsWriter();
            var reader = new MetricsReader();
            var opOutWriter = new ObjectOperationsWriter();
            var opOutReader = new ObjectOperationsReader();
            
            // Both types are registered in the constructor, so they are in place before TilesInfo
            // can be called.
            _proxy.RegisterCustomSerialization<TilesInfoDtoCollection>(writer, reader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(opOutReader, opOutWriter);
        }

        public ObjectOperationResponse TilesInfo(TilesInfoDtoCollection tilesInfoCollection)
        {
            // Posts the collection to the tiles path under the metrics share URI and returns the
            // ObjectOperationResponse the proxy gives back.
            return _proxy.Post<TilesInfoDtoCollection, ObjectOperationResponse>(tilesInfoCollection, ScoutHttpUriHelper.ShareMetricsUri("tiles"));
        }
    }
}
