/*
 * Sends tile information to the metrics service over HTTP. The constructor builds a proxy rooted
 * at the metrics base URI and registers custom serializers for the request and response types, and
 * TilesInfo posts a collection through that proxy.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Metrics;
using Scout.Plugins.Core.Metrics.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Client.Metrics
{
    /// <inheritdoc cref="IMetricsRepository" />
    public class HttpMetricsRepository : IMetricsRepository
    {
        /// <summary>
        /// Built once in the constructor and shared by every call, so the serializer registrations
        /// made there apply to each post.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpMetricsRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri
                (ScoutHttpUriHelper.MetricsBase), false);

            MetricsWriter metricsWriter = new MetricsWriter();
            MetricsReader metricsReader = new MetricsReader();
            ObjectOperationsWriter objectOperationsWriter = new ObjectOperationsWriter();
            ObjectOperationsReader objectOperationsReader = new ObjectOperationsReader();

            _proxy.RegisterCustomSerialization<TilesInfoDtoCollection>(metricsWriter, metricsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsReader, objectOperationsWriter);
        }

        public ObjectOperationResponse TilesInfo(TilesInfoDtoCollection tilesInfoCollection)
        {
            // Posts to the "tiles" path under the metrics share URI and returns the response the
            // proxy reads back.
            return _proxy.Post<TilesInfoDtoCollection, ObjectOperationResponse>(tilesInfoCollection,
                ScoutHttpUriHelper.ShareMetricsUri("tiles"));
        }
    }
}
