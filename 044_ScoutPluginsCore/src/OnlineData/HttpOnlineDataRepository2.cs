/*
 * Serves online-data queries by HTTP calls to the "onlinedata2" service through a ScoutHttpProxy
 * built once in the constructor. The constructor registers one OnlineDataWriter/OnlineDataReader
 * pair for the four unit and terminal request and response types, so each later Post uses that
 * custom format, and registration has to finish before the first call. Unit queries post to the
 * service root (empty path) and terminal queries to "terminal". Sensor customs queries go to a new
 * HttpOnlineDataRepositoryGuid on the same connection.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using Scout.Infrastructure.Net.ScoutHttp;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.OnlineData.Serialization;

    public class HttpOnlineDataRepository2 : IOnlineDataRepository2
    {
        private readonly ScoutHttpProxy _proxy;
        /// <summary>
        /// Held only to build the repository that answers sensor customs calls; the other calls go
        /// through _proxy.
        /// </summary>
        private readonly ScoutHttpConnection _connection;

        public HttpOnlineDataRepository2(ScoutHttpConnection connection)
        {
            _connection = connection;
            _proxy = new ScoutHttpProxy(connection, "onlinedata2", false);

            var writer = new OnlineDataWriter();
            var reader = new OnlineDataReader();
            _proxy.RegisterCustomSerialization<UnitOnlineDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<UnitOnlineDataResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<TerminalOnlineDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<TerminalOnlineDataResponse>(writer, reader);
        }

        public UnitOnlineDataResponse GetUnitOnlineData(UnitOnlineDataRequest request)
        {
            return _proxy.Post<UnitOnlineDataRequest, UnitOnlineDataResponse>(request, "");
        }

        public TerminalOnlineDataResponse GetTerminalOnlineData(TerminalOnlineDataRequest request)
        {
            return _proxy.Post<TerminalOnlineDataRequest, TerminalOnlineDataResponse>(request, "terminal");
        }

        /// <summary>
        /// The "onlinedata2" service has no sensor customs call: it is asked of the service that has
        /// it (HttpOnlineDataRepositoryGuid) on the same connection.
        /// </summary>
        public UnitOnlineDataSensorCustomsResponse GetUnitOnlineDataSensorCustoms(UnitOnlineDataSensorCustomsRequest request)
        {
            return new HttpOnlineDataRepositoryGuid(_connection).GetUnitOnlineDataSensorCustoms(request);
        }
    }
}
