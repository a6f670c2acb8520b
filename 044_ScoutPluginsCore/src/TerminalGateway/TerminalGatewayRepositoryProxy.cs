/*
 * Implements the gateway repository interface on the client side by turning each call into a
 * message for a remote handler. Every method but CheckLogin follows the same path: the request
 * object is encoded to a Base64 string by CustomSerializer with one of the writers, sent through
 * the communicator under the fixed handler name and an operation name, and the Base64 reply is
 * decoded into the result type with one of the readers. The two parameterless queries send no
 * payload. The only state is the communicator given to the constructor and the serializer helpers
 * created with the instance, which every call reuses.
 */
using system = global::System;

using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;
using Scout.Plugins.Core.TerminalGateway.Terminals;
using Scout.Plugins.Core.TerminalGateway.Translations;

namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Proxy для доступа к репозиторию шлюзов
    /// </summary>
    public class TerminalGatewayRepositoryProxy : ITerminalGatewaysRepository
    {
        /// <summary>
        /// Passed as the first argument of every Send call, so a change here affects all operations
        /// at once.
        /// </summary>
        private const string Handler = "TerminalGatewayRepository";


        /// <summary>
        /// Transport for all calls; it is set once in the constructor and cannot be null
        /// afterwards, because the constructor rejects null.
        /// </summary>
        private readonly ICommunicator _communicator;

        /// <summary>
        /// Writer for gateway-specific request types: both versions of the creation request, the
        /// port requests and the translation requests.
        /// </summary>
        private readonly GatewayWriter _gatewayWriter = new GatewayWriter();
        /// <summary>
        /// Reader for gateway state and count replies and for the list of assigned terminal ids.
        /// </summary>
        private readonly GatewayReader _gatewayReader = new GatewayReader();
        /// <summary>
        /// Reader for every reply of type GatewayTaskState, which is what most port and translation
        /// operations return.
        /// </summary>
        private readonly GatewayTaskReader _gatewayTaskReader = new GatewayTaskReader();
        /// <summary>
        /// Reader for the generic replies ObjectIdResponse and ObjectOperationResponse, shared by
        /// the create, delete, assign and login check calls.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        /// <summary>
        /// Writer for the generic id requests ObjectIdRequest and ObjectGuidRequest.
        /// </summary>
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="communicator">Объект для отправки сообщений</param>
        public TerminalGatewayRepositoryProxy(ICommunicator communicator)
        {
            // Failing here means no method has to check the communicator later; without it a null
            // would surface only as a NullReferenceException on the first call.
            if (communicator == null)
                throw new system::ArgumentNullException("communicator");

            _communicator = communicator;
        }

        /// <summary>
        /// Получить состояние шлюзов
        /// </summary>
        public GatewayInfoDtoCollection GetGatewaysState()
        {
            // No request body is sent: the operation name alone selects the query, and the reply
            // holds the state of all gateways as one Base64 encoded collection.
            string response = _communicator.Send(Handler, "GetGatewaysState");
            return CustomSerializer.Instance.DeserializeBase64<GatewayInfoDtoCollection>(_gatewayReader, response);
        }

        /// <summary>
        /// Получить количественный статус шлюзов
        /// </summary>
        public GatewaysCountingInfoDto GetGatewaysCountingInfo()
        {
            string response = _communicator.Send(Handler, "GetGatewaysCountingInfo");
            // Decoded with the same gateway reader as the state list; only the target type
            // differs.
            return CustomSerializer.Instance.DeserializeBase64<GatewaysCountingInfoDto>(_gatewayReader, response);
        }

        /// <summary>
        /// Получить статус шлюза по его id
        /// </summary>
        public GatewayInfoDto GetGatewayState(ObjectIdRequest gatewayId)
        {
            // For example, an ObjectIdRequest is encoded by the generic object writer into Base64
            // text, sent as GetGatewayState under TerminalGatewayRepository, and the Base64 reply
            // is decoded by the gateway reader into a GatewayInfoDto; the other methods differ
            // only in which writer, operation name and reader they use.
            string request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, gatewayId);
            string response = _communicator.Send(Handler, "GetGatewayState", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayInfoDto>(_gatewayReader, response);
        }

        /// <summary>
        /// Создать новый шлюз
        /// </summary>
        /// <param name="creationRequest">Запрос на создание</param>
        public ObjectIdResponse CreateGateway(GatewayCreationRequest creationRequest)
        {
            // Both creation versions go through the same gateway writer, so the request type and
            // the operation name, CreateGateway here and CreateGatewayV2 below, are what tell them
            // apart.
            string request = CustomSerializer.Instance.SerializeBase64<GatewayCreationRequest>(_gatewayWriter, creationRequest);
            string response = _communicator.Send(Handler, "CreateGateway", request);
            // The reply is read with the generic object reader, not the gateway reader, because
            // its type is ObjectIdResponse.
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Создать новый шлюз
        /// </summary>
        /// <param name="creationRequest">Запрос на создание</param>
        public ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 creationRequest)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayCreationRequestV2>(_gatewayWriter, creationRequest);
            string response = _communicator.Send(Handler, "CreateGatewayV2", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Удалить шлюз по его id
        /// </summary>
        /// <param name="gatewayId">id шлюза</param>
        public ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId)
        {
            // Deletion reuses the same ObjectIdRequest encoding as GetGatewayState; only the
            // operation name and the reply type differ.
            string request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, gatewayId);
            string response = _communicator.Send(Handler, "DeleteGateway", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Получить статус задачи на шлюзе.
        /// </summary>
        /// <param name="taskId">id задачи</param>
        /// <returns>статус задачи на шлюзе</returns>
        public GatewayTaskState GetTaskState(ObjectGuidRequest taskId)
        {
            // This request uses ObjectGuidRequest rather than ObjectIdRequest, but it is still
            // written by the generic object writer.
            string request = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectRequestWriter, taskId);
            string response = _communicator.Send(Handler, "GetTaskState", request);
            // Port and translation operations return this same GatewayTaskState type and decode it
            // with the same task reader.
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Получить список id терминалов, назначенных на шлюз
        /// </summary>
        /// <param name="gatewayId">id шлюза</param>
        public DeviceIdsResponse GetGatewayAssignedTerminalsIds(ObjectIdRequest gatewayId)
        {
            string request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, gatewayId);
            string response = _communicator.Send(Handler, "GetGatewayAssignedTerminalsIds", request);
            // Although the request is a generic id, the reply is a DeviceIdsResponse and so goes
            // through the gateway reader.
            return CustomSerializer.Instance.DeserializeBase64<DeviceIdsResponse>(_gatewayReader, response);
        }

        /// <summary>
        /// Создать порт на шлюзе
        /// </summary>
        /// <param name="request">запрос на создание</param>
        /// <returns>статус задачи</returns>
        public GatewayTaskState CreateGatewayPort(GatewayPortCreationRequest request)
        {
            string preparedRequest = CustomSerializer.Instance.SerializeBase64<GatewayPortCreationRequest>(_gatewayWriter, request);
            string response = _communicator.Send(Handler, "CreateGatewayPort", preparedRequest);
            // Port creation is answered with a GatewayTaskState rather than an operation response.
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Обновить порт на шлюзе
        /// </summary>
        /// <param name="request">запрос на обновление</param>
        /// <returns>статус задачи</returns>
        public GatewayTaskState UpdateGatewayPort(GatewayPortCreationRequest request)
        {
            // Update sends the same GatewayPortCreationRequest type as creation, so the whole
            // request object is encoded just as for creation; only the operation name differs.
            string preparedRequest = CustomSerializer.Instance.SerializeBase64<GatewayPortCreationRequest>(_gatewayWriter, request);
            string response = _communicator.Send(Handler, "UpdateGatewayPort", preparedRequest);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Назначить список терминалов на порт
        /// </summary>
        /// <param name="request">запрос</param>
        public ObjectOperationResponse AssignTerminalsToGatewayPort(GatewayPortTerminalsAssignRequest request)
        {
            // Assignment is the only port operation answered with an ObjectOperationResponse, read
            // by the generic object reader rather than the task reader.
            string preparedRequest = CustomSerializer.Instance.SerializeBase64<GatewayPortTerminalsAssignRequest>(_gatewayWriter, request);
            string response = _communicator.Send(Handler, "AssignTerminalsToGatewayPort", preparedRequest);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Удалить порт на шлюзе
        /// </summary>
        /// <param name="gatewayId">id порта</param>
        /// <returns>статус задачи</returns>
        public GatewayTaskState DeleteGatewayPort(GatewayPortIdRequest gatewayId)
        {
            // Delete, start and stop for ports share one GatewayPortIdRequest encoding and differ
            // only in the operation name.
            string request = CustomSerializer.Instance.SerializeBase64<GatewayPortIdRequest>(_gatewayWriter, gatewayId);
            string response = _communicator.Send(Handler, "DeleteGatewayPort", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Запустить порт на шлюзе по id порта
        /// </summary>
        /// <param name="gatewayId">id порта</param>
        public GatewayTaskState StartGatewayPort(GatewayPortIdRequest gatewayId)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayPortIdRequest>(_gatewayWriter, gatewayId);
            string response = _communicator.Send(Handler, "StartGatewayPort", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Остановить порт на шлюзе по id порта
        /// </summary>
        /// <param name="gatewayId">id порта</param>
        public GatewayTaskState StopGatewayPort(GatewayPortIdRequest gatewayId)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayPortIdRequest>(_gatewayWriter, gatewayId);
            string response = _communicator.Send(Handler, "StopGatewayPort", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Создать пробросы
        /// </summary>
        /// <param name="creationRequest">запрос</param>
        public GatewayTaskState CreateGatewayTranslation(GatewayTranslationCreationRequest creationRequest)
        {
            // Translations mirror ports: create and update send the same
            // GatewayTranslationCreationRequest, and each reply is a task state.
            string request = CustomSerializer.Instance.SerializeBase64<GatewayTranslationCreationRequest>(_gatewayWriter, creationRequest);
            string response = _communicator.Send(Handler, "CreateGatewayTranslation", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Обновить пробросы
        /// </summary>
        /// <param name="creationRequest">запрос</param>
        public GatewayTaskState UpdateGatewayTranslation(GatewayTranslationCreationRequest creationRequest)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayTranslationCreationRequest>(_gatewayWriter, creationRequest);
            string response = _communicator.Send(Handler, "UpdateGatewayTranslation", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Удалить проброс на шлюзе по id проброса
        /// </summary>
        /// <param name="translationId">id проброса</param>
        public GatewayTaskState DeleteGatewayTranslation(GatewayTranslationIdRequest translationId)
        {
            // Delete, start and stop for translations encode a GatewayTranslationIdRequest with
            // the gateway writer, following the same pattern as the port calls.
            string request = CustomSerializer.Instance.SerializeBase64<GatewayTranslationIdRequest>(_gatewayWriter, translationId);
            string response = _communicator.Send(Handler, "DeleteGatewayTranslation", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Запустить проброс на шлюзе по id проброса
        /// </summary>
        /// <param name="translationId">id проброса</param>
        public GatewayTaskState StartGatewayTranslation(GatewayTranslationIdRequest translationId)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayTranslationIdRequest>(_gatewayWriter, translationId);
            string response = _communicator.Send(Handler, "StartGatewayTranslation", request);
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Остановить проброс на шлюзе по id проброса
        /// </summary>
        /// <param name="translationId">id проброса</param>
        public GatewayTaskState StopGatewayTranslation(GatewayTranslationIdRequest translationId)
        {
            string request = CustomSerializer.Instance.SerializeBase64<GatewayTranslationIdRequest>(_gatewayWriter, translationId);
            string response = _communicator.Send(Handler, "StopGatewayTranslation", request);
            // As in every method here, any exception from Send or from decoding is not caught and
            // reaches the caller.
            return CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(_gatewayTaskReader, response);
        }

        /// <summary>
        /// Проверить - существует ли указанный логин
        /// </summary>
        public ObjectOperationResponse CheckLogin(string login)
        {
            // The login is sent as it is, without encoding, so the server must read a raw login
            // under the CheckLogin operation name.
            string response = _communicator.Send(Handler, "CheckLogin", login);
            // Unlike the request, the reply is still Base64 encoded and is read as an
            // ObjectOperationResponse by the generic object reader.
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }
    }
}
