using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;
using Scout.Plugins.Core.TerminalGateway.Translations;

namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Dispatches communicator messages by method name to the gateway repository; arguments and
    /// results travel as Base64 text from the custom serializer.
    /// </summary>
    public class TerminalGatewayRepositoryHandler : ICommunicatorMessageHandler
    {
        public const string HandlerName = "TerminalGatewayRepository";

        private readonly ITerminalGatewaysRepository _terminalGatewaysRepository;

        private readonly GatewayReader _gatewayReader = new GatewayReader();
        private readonly GatewayWriter _gatewayWriter = new GatewayWriter();
        private readonly GatewayTaskWriter _gatewayTaskWriter = new GatewayTaskWriter();
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        public TerminalGatewayRepositoryHandler(ITerminalGatewaysRepository gatewaysRepository)
        {
            if (gatewaysRepository == null)
            {
                throw new ArgumentNullException("gatewaysRepository");
            }

            _terminalGatewaysRepository = gatewaysRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A missing message or method yields null, as does an unknown method name below.
            if (message == null || message.Method == null)
            {
                return null;
            }

            switch (message.Method)
            {
                case "GetGatewaysState":
                    return GetGatewaysState();
                case "GetGatewaysCountingInfo":
                    return GetGatewaysCountingInfo();
                case "GetGatewayState":
                    return GetGatewayState(message.Argument);
                case "CreateGateway":
                    return CreateGateway(message.Argument);
                case "DeleteGateway":
                    return DeleteGateway(message.Argument);
                case "GetTaskState":
                    return GetTaskState(message.Argument);
                case "GetGatewayAssignedTerminalsIds":
                    return GetGatewayAssignedTerminalsIds(message.Argument);
                case "CreateGatewayPort":
                    return CreateGatewayPort(message.Argument);
                case "UpdateGatewayPort":
                    return UpdateGatewayPort(message.Argument);
                case "DeleteGatewayPort":
                    return DeleteGatewayPort(message.Argument);
                case "StartGatewayPort":
                    return StartGatewayPort(message.Argument);
                case "StopGatewayPort":
                    return StopGatewayPort(message.Argument);
                case "CreateGatewayTranslation":
                    return CreateGatewayTranslation(message.Argument);
                case "UpdateGatewayTranslation":
                    return UpdateGatewayTranslation(message.Argument);
                case "DeleteGatewayTranslation":
                    return DeleteGatewayTranslation(message.Argument);
                case "StartGatewayTranslation":
                    return StartGatewayTranslation(message.Argument);
                case "StopGatewayTranslation":
                    return StopGatewayTranslation(message.Argument);
                // The login is passed as raw text, without Base64 decoding.
                case "CheckLogin":
                    return CheckLogin(message.Argument);
                default:
                    return null;
            }
        }

        private string GetGatewaysState()
        {
            var gatewaysState = _terminalGatewaysRepository.GetGatewaysState();

            return CustomSerializer.Instance.SerializeBase64(_gatewayWriter, gatewaysState);
        }

        private string GetGatewaysCountingInfo()
        {
            var countingInfo = _terminalGatewaysRepository.GetGatewaysCountingInfo();

            return CustomSerializer.Instance.SerializeBase64(_gatewayWriter, countingInfo);
        }

        /// <summary>
        /// Each request method decodes its argument with the reader matching its request type,
        /// calls the repository and encodes the result with the writer matching the result type;
        /// reader and writer must stay paired with those types.
        /// </summary>
        private string GetGatewayState(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            var response = _terminalGatewaysRepository.GetGatewayState(arg);
            
            return CustomSerializer.Instance.SerializeBase64(_gatewayWriter, response);
        }

        /// <summary>
        /// Gateway creation replies through the object operations writer, not the gateway writer.
        /// </summary>
        private string CreateGateway(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayCreationRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.CreateGateway(arg);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        private string DeleteGateway(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            var response = _terminalGatewaysRepository.DeleteGateway(arg);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// The task is addressed by a GUID request, unlike gateways, which use an id request.
        /// </summary>
        private string GetTaskState(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectRequestReader, argumentStr);

            var response = _terminalGatewaysRepository.GetTaskState(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string GetGatewayAssignedTerminalsIds(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            var response = _terminalGatewaysRepository.GetGatewayAssignedTerminalsIds(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayWriter, response);
        }

        /// <summary>
        /// Port and translation changes all reply through the task writer.
        /// </summary>
        private string CreateGatewayPort(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayPortCreationRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.CreateGatewayPort(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        /// <summary>
        /// Update takes the same request type as creation.
        /// </summary>
        private string UpdateGatewayPort(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayPortCreationRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.UpdateGatewayPort(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string DeleteGatewayPort(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayPortIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.DeleteGatewayPort(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string StartGatewayPort(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayPortIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.StartGatewayPort(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string StopGatewayPort(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayPortIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.StopGatewayPort(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string CreateGatewayTranslation(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayTranslationCreationRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.CreateGatewayTranslation(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string UpdateGatewayTranslation(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayTranslationCreationRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.UpdateGatewayTranslation(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string DeleteGatewayTranslation(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayTranslationIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.DeleteGatewayTranslation(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string StartGatewayTranslation(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayTranslationIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.StartGatewayTranslation(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string StopGatewayTranslation(string argumentStr)
        {
            var arg = CustomSerializer.Instance.DeserializeBase64<GatewayTranslationIdRequest>(_gatewayReader, argumentStr);

            var response = _terminalGatewaysRepository.StopGatewayTranslation(arg);

            return CustomSerializer.Instance.SerializeBase64(_gatewayTaskWriter, response);
        }

        private string CheckLogin(string login)
        {
            var response = _terminalGatewaysRepository.CheckLogin(login);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }
    }
}
