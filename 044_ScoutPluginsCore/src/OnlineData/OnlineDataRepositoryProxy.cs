/*
 * Gives callers an IOnlineDataRepository2 that forwards each query over an ICommunicator instead
 * of doing the work locally. Every method Base64-encodes the request with its OnlineDataWriter,
 * sends it under the "OnlineDataRepository2" handler with the method's own name, and decodes the
 * returned string with its OnlineDataReader. No method checks the request or the reply or catches
 * errors, so failures from the communicator or the serializer reach the caller.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System;

    using Scout.Infrastructure.Net.Communication;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.OnlineData.Serialization;

    public class OnlineDataRepositoryProxy : IOnlineDataRepository2
    {
        /// <summary>
        /// Must stay equal to OnlineDataRepositoryHandler.HandlerName, which holds the same value.
        /// </summary>
        private const string Handler = "OnlineDataRepository2";

        private readonly ICommunicator _communicator;

        private readonly OnlineDataWriter _onlineDataWriter = new OnlineDataWriter();

        private readonly OnlineDataReader _onlineDataReader = new OnlineDataReader();

        public OnlineDataRepositoryProxy(ICommunicator communicator)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");

            _communicator = communicator;
        }

        public TerminalOnlineDataResponse GetTerminalOnlineData(TerminalOnlineDataRequest request)
        {
            var requestArg = CustomSerializer.Instance.SerializeBase64<TerminalOnlineDataRequest>(_onlineDataWriter, request);
            // The method string must match a case label in OnlineDataRepositoryHandler.Handle; for
            // a name it does not know, that handler returns null rather than a response.
            var responseArg = _communicator.Send(Handler, "GetTerminalOnlineData", requestArg);
            var response = CustomSerializer.Instance.DeserializeBase64<TerminalOnlineDataResponse>(_onlineDataReader, responseArg);
            return response;
        }

        public UnitOnlineDataResponse GetUnitOnlineData(UnitOnlineDataRequest request)
        {
            var requestArg = CustomSerializer.Instance.SerializeBase64<UnitOnlineDataRequest>(_onlineDataWriter, request);
            var responseArg = _communicator.Send(Handler, "GetUnitOnlineData", requestArg);
            var response = CustomSerializer.Instance.DeserializeBase64<UnitOnlineDataResponse>(_onlineDataReader, responseArg);
            return response;
        }

        public UnitOnlineDataSensorCustomsResponse GetUnitOnlineDataSensorCustoms(UnitOnlineDataSensorCustomsRequest request)
        {
            var requestArg = CustomSerializer.Instance.SerializeBase64<UnitOnlineDataSensorCustomsRequest>(_onlineDataWriter, request);
            var responseArg = _communicator.Send(Handler, "GetUnitOnlineDataSensorCustoms", requestArg);
            var response = CustomSerializer.Instance.DeserializeBase64<UnitOnlineDataSensorCustomsResponse>(_onlineDataReader, responseArg);
            return response;
        }
    }
}
