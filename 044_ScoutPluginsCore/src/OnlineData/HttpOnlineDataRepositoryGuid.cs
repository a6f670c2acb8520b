/*
 * Synchronous client for unit and terminal online data, sensor custom texts and message visibility
 * changes, all posted through one ScoutHttpProxy on the OnlineDataGuidBase address. The
 * constructor registers the OnlineData writer and reader for each request and response type. It
 * also registers the ObjectOperations pair for ObjectOperationResponse, so every later call finds
 * these settings in place. Each method posts its request with its own fixed string argument, "1"
 * to "4", and returns the proxy's result unchanged.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.OnlineData.Serialization;

namespace Scout.Plugins.Core.OnlineData
{
    public class HttpOnlineDataRepositoryGuid : IOnlineDataRepository2, IRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpOnlineDataRepositoryGuid(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.OnlineDataGuidBase);

            var writer = new OnlineDataWriter();
            var reader = new OnlineDataReader();
            _proxy.RegisterCustomSerialization<UnitOnlineDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<UnitOnlineDataResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<TerminalOnlineDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<TerminalOnlineDataResponse>(writer, reader);
            // ChangeTelemetryVisibilityRequest is written by the OnlineData writer. Its reply
            // type, ObjectOperationResponse, is handled by the separate ObjectOperations pair
            // registered below.
            _proxy.RegisterCustomSerialization<ChangeTelemetryVisibilityRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<UnitOnlineDataSensorCustomsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<UnitOnlineDataSensorCustomsResponse>(writer, reader);

            var objectOperationsReader = new ObjectOperationsReader();
            var objectOperationsWriter = new ObjectOperationsWriter();
            // This is the only type here registered with serializers other than the OnlineData
            // pair.
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
        }

        public UnitOnlineDataResponse GetUnitOnlineData(UnitOnlineDataRequest request)
        {
            var response = _proxy.Post<UnitOnlineDataRequest, UnitOnlineDataResponse>(request, "1");
            return response;
        }

        public TerminalOnlineDataResponse GetTerminalOnlineData(TerminalOnlineDataRequest request)
        {
            var response = _proxy.Post<TerminalOnlineDataRequest, TerminalOnlineDataResponse>(request, "2");
            return response;
        }


        /// <summary>
        /// Returns the shared object operation result type rather than a response type of its own.
        /// </summary>
        public ObjectOperationResponse SetMessagesVisibility(ChangeTelemetryVisibilityRequest request)
        {
            var result =
                _proxy.Post<ChangeTelemetryVisibilityRequest, ObjectOperationResponse>(request,
                    "3");

            return result;
        }

        /// <summary>
        /// Posts unit ids plus sensor definitions and gets back per-unit lists of SensorCustomData.
        /// </summary>
        public UnitOnlineDataSensorCustomsResponse GetUnitOnlineDataSensorCustoms(UnitOnlineDataSensorCustomsRequest request)
        {
            var response = _proxy.Post<UnitOnlineDataSensorCustomsRequest, UnitOnlineDataSensorCustomsResponse>(request, "4");
            return response;
        }
    }
}
