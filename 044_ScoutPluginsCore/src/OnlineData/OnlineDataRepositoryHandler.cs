/*
 * Answers online-data calls that arrive as communicator messages by dispatching on the message's
 * Method name to one private method per call. Each of those decodes the Base64 argument with the
 * shared reader, asks the wrapped repository, and encodes the response with the shared writer, so
 * the string Handle returns is the reply payload. Null messages, a null Method and unknown names
 * return null instead of throwing. Method names, handler name and payload format match those
 * OnlineDataRepositoryProxy sends, so both classes must change together.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System;

    using Scout.Infrastructure.Net.Communication;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.OnlineData.Serialization;

    public class OnlineDataRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// Same string that OnlineDataRepositoryProxy passes as its handler name when sending.
        /// </summary>
        public const string HandlerName = "OnlineDataRepository2";

        private readonly IOnlineDataRepository2 _onlineDataRepository;

        private readonly OnlineDataWriter _onlineDataWriter = new OnlineDataWriter();

        private readonly OnlineDataReader _onlineDataReader = new OnlineDataReader();

        public OnlineDataRepositoryHandler(IOnlineDataRepository2 onlineDataRepository)
        {
            // Rejected at construction so Handle never dereferences a null repository later.
            if (onlineDataRepository == null)
                throw new ArgumentNullException("onlineDataRepository");
            _onlineDataRepository = onlineDataRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            if (message == null || message.Method == null)
            {
                return null;
            }

            // Matching is exact and case-sensitive, so "getUnitOnlineData" would fall to the
            // default branch and return null.
            switch (message.Method)
            {
                case "GetTerminalOnlineData":
                    {
                        return GetTerminalOnlineData(message.Argument);
                    }

                case "GetUnitOnlineData":
                    {
                        return GetUnitOnlineData(message.Argument);
                    }

                case "GetUnitOnlineDataSensorCustoms":
                    {
                        return GetUnitOnlineDataSensorCustoms(message.Argument);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Exceptions from decoding or from the repository are not caught here and leave through
        /// Handle.
        /// </summary>
        private string GetTerminalOnlineData(string argumentStr)
        {
            var request =
                CustomSerializer.Instance.DeserializeBase64<TerminalOnlineDataRequest>(_onlineDataReader, argumentStr);
            var response = _onlineDataRepository.GetTerminalOnlineData(request);
            return CustomSerializer.Instance.SerializeBase64<TerminalOnlineDataResponse>(_onlineDataWriter, response);
        }

        private string GetUnitOnlineData(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<UnitOnlineDataRequest>(_onlineDataReader,
                                                                                             argumentStr);
            var response = _onlineDataRepository.GetUnitOnlineData(request);
            return CustomSerializer.Instance.SerializeBase64<UnitOnlineDataResponse>(_onlineDataWriter, response);
        }

        /// <summary>
        /// Decodes and encodes the sensor customs types with the same reader and writer pair used
        /// for the unit and terminal calls.
        /// </summary>
        private string GetUnitOnlineDataSensorCustoms(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<UnitOnlineDataSensorCustomsRequest>(_onlineDataReader, argumentStr);
            var response = _onlineDataRepository.GetUnitOnlineDataSensorCustoms(request);
            return CustomSerializer.Instance.SerializeBase64<UnitOnlineDataSensorCustomsResponse>(_onlineDataWriter, response);
        }
    }
}
