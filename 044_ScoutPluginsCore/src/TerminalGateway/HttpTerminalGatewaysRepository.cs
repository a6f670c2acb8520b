/*
 * Maps ITerminalGatewaysRepository onto a remote gateway service, sending each call as one HTTP
 * request through a single ScoutHttpProxy bound to the "gateways" resource. The constructor first
 * pairs every request and response type with a writer and reader, so these are registered before
 * any method runs. Each method then picks only a verb, a relative path, and a typed request and
 * response. Nothing is validated, cached or retried here. Port and translation operations answer
 * with GatewayTaskState, while gateway creation and deletion answer with object-operation types.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Ports.Serialization;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;
using Scout.Plugins.Core.TerminalGateway.Terminals;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Serialization;

namespace Scout.Plugins.Core.TerminalGateway
{
    public class HttpTerminalGatewaysRepository : ITerminalGatewaysRepository
    {
        /// <summary>
        /// Shared by every method below, which pass it only relative paths; the "gateways" name is
        /// given once, at construction.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpTerminalGatewaysRepository(ScoutHttpConnection connection) 
        {
            _proxy = new ScoutHttpProxy(connection, "gateways", false);

            // This one gateway writer and reader pair is reused for all gateway-level types, and
            // also for the port and translation request types registered further down.
            var gatewaysSerialization = new GatewayWriter(); 
            var gatewaysSerializationReader = new GatewayReader(); 

            _proxy.RegisterCustomSerialization<GatewayInfoDto>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayInfoDtoCollection>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayDto>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayDto[]>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<DeviceIdsResponse>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayCreationRequest>(gatewaysSerialization, gatewaysSerializationReader);

            // Ports have their own reader and writer, used for GatewayPort and GatewayPortInfo,
            // but the port creation and id requests are still registered with the gateway pair.
            var gatewayPortsSerializationReader = new GatewayPortReader();
            var gatewayPortsSerialization = new GatewayPortWriter();

            _proxy.RegisterCustomSerialization<GatewayPort>(gatewayPortsSerialization, gatewayPortsSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayPortCreationRequest>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayPortIdRequest>(gatewaysSerialization, gatewaysSerializationReader);

            // This translation pair serves only GatewayTranslation and GatewayTranslationInfo; the
            // translation requests use the gateway pair.
            var gatewaysTranslatonsSerialization = new GatewayTranslationWriter();
            var gatewaysTranslatonsSerializationReader = new GatewayTranslationReader();

            _proxy.RegisterCustomSerialization<Translations.GatewayTranslationCreationRequest>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<Translations.GatewayTranslationIdRequest>(gatewaysSerialization, gatewaysSerializationReader);

            _proxy.RegisterCustomSerialization<GatewayPortInfo>(gatewayPortsSerialization, gatewayPortsSerializationReader);
    
            _proxy.RegisterCustomSerialization<GatewayTranslation>(gatewaysTranslatonsSerialization, gatewaysTranslatonsSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayTranslationInfo>(gatewaysTranslatonsSerialization, gatewaysTranslatonsSerializationReader);

            // Both single and array forms of the task types are registered, because
            // GatewayTaskState is the response of most port and translation methods below.
            var gatewaysTasksSerialization = new GatewayTaskWriter();
            var gatewaysTasksSerializationReader = new GatewayTaskReader();

            _proxy.RegisterCustomSerialization<GatewayTask>(gatewaysTasksSerialization, gatewaysTasksSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayTask[]>(gatewaysTasksSerialization, gatewaysTasksSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayTaskState>(gatewaysTasksSerialization, gatewaysTasksSerializationReader);
            _proxy.RegisterCustomSerialization<GatewayTaskState[]>(gatewaysTasksSerialization, gatewaysTasksSerializationReader);

            // The object-operation types, such as id requests and responses, share one reader and
            // writer. GatewaysCountingInfoDto, placed among them, goes to the gateway pair
            // instead.
            var objectOperationsReader = new ObjectOperationsReader();
            var objectOperationsWriter = new ObjectOperationsWriter();
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<GatewaysCountingInfoDto>(gatewaysSerialization, gatewaysSerializationReader);
            _proxy.RegisterCustomSerialization<ObjectIdsResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
        }

        /// <summary>
        /// Passes a null connection to the main constructor, so the proxy is built without one
        /// while registration happens the same way.
        /// </summary>
        public HttpTerminalGatewaysRepository()
            :this(null)
        {

        }

        #region ITerminalGateways Members
               
        /// <summary>
        /// Reads the state of all gateways in one GET, which the registered gateway reader turns
        /// into a GatewayInfoDtoCollection.
        /// </summary>
        public GatewayInfoDtoCollection GetGatewaysState()
        {
            return _proxy.Get<GatewayInfoDtoCollection>("/state");
        }

        public GatewaysCountingInfoDto GetGatewaysCountingInfo()
        {
            return _proxy.Get<GatewaysCountingInfoDto>("/counting");
        }

        /// <summary>
        /// Single-gateway reads send the id in a POST body rather than in the path, so the same
        /// ObjectIdRequest also drives deletion and the terminal lookup.
        /// </summary>
        public GatewayInfoDto GetGatewayState(ObjectIdRequest gatewayId)
        {
            return _proxy.Post<ObjectIdRequest, GatewayInfoDto>(gatewayId, "/gatewaystate");
        }

        /// <summary>
        /// Looks up a task by its Guid and returns the same GatewayTaskState type that the port and
        /// translation operations return.
        /// </summary>
        public GatewayTaskState GetTaskState(ObjectGuidRequest taskId)
        {
            return _proxy.Post<ObjectGuidRequest, GatewayTaskState>(taskId, "tasks");
        }

        /// <summary>
        /// Create and update send the same GatewayPortCreationRequest and differ only in verb (POST
        /// versus PUT) and path.
        /// </summary>
        public GatewayTaskState CreateGatewayPort(GatewayPortCreationRequest request)
        {
            return _proxy.Post<GatewayPortCreationRequest, GatewayTaskState>(request, "/ports/create");
        }

        public GatewayTaskState UpdateGatewayPort(GatewayPortCreationRequest request)
        {
            return _proxy.Put<GatewayPortCreationRequest, GatewayTaskState>(request, "/ports/update");
        }

        /// <summary>
        /// Unlike the other port operations, this one returns an ObjectOperationResponse rather
        /// than a GatewayTaskState.
        /// </summary>
        public ObjectOperationResponse AssignTerminalsToGatewayPort(GatewayPortTerminalsAssignRequest request)
        {
            return _proxy.Put<GatewayPortTerminalsAssignRequest, ObjectOperationResponse>(request, "ports/assignTerminals");
        }

        /// <summary>
        /// Delete, start and stop all identify the port through GatewayPortIdRequest. Deletion uses
        /// DELETE, while start and stop use POST.
        /// </summary>
        public GatewayTaskState DeleteGatewayPort(GatewayPortIdRequest gatewayId)
        {
            return _proxy.Delete<GatewayPortIdRequest, GatewayTaskState>(gatewayId, "/ports/delete");
        }

        public GatewayTaskState StartGatewayPort(GatewayPortIdRequest gatewayId)
        {
            return _proxy.Post<GatewayPortIdRequest, GatewayTaskState>(gatewayId, "/ports/start");
        }

        public GatewayTaskState StopGatewayPort(GatewayPortIdRequest gatewayId)
        {
            return _proxy.Post<GatewayPortIdRequest, GatewayTaskState>(gatewayId, "/ports/stop");
        }

        /// <summary>
        /// Translations follow the same create, update, delete, start and stop pattern as ports,
        /// and each call returns a GatewayTaskState.
        /// </summary>
        public GatewayTaskState CreateGatewayTranslation(Translations.GatewayTranslationCreationRequest creationRequest)
        {
            return _proxy.Post<Translations.GatewayTranslationCreationRequest, GatewayTaskState>(creationRequest, "/translations/create");
        }

        public GatewayTaskState UpdateGatewayTranslation(Translations.GatewayTranslationCreationRequest creationRequest)
        {
            return _proxy.Put<Translations.GatewayTranslationCreationRequest, GatewayTaskState>(creationRequest, "/translations/update");
        }

        public GatewayTaskState DeleteGatewayTranslation(Translations.GatewayTranslationIdRequest translationId)
        {
            return _proxy.Delete<Translations.GatewayTranslationIdRequest, GatewayTaskState>(translationId, "/translations/delete");
        }

        public GatewayTaskState StartGatewayTranslation(Translations.GatewayTranslationIdRequest translationId)
        {
            return _proxy.Post<Translations.GatewayTranslationIdRequest, GatewayTaskState>(translationId, "/translations/start");
        }

        public GatewayTaskState StopGatewayTranslation(Translations.GatewayTranslationIdRequest translationId)
        {
            return _proxy.Post<Translations.GatewayTranslationIdRequest, GatewayTaskState>(translationId, "/translations/stop");
        }

        /// <summary>
        /// Gateways themselves are created with PUT and deleted with DELETE, both on the base
        /// resource with an empty relative path.
        /// </summary>
        public ObjectIdResponse CreateGateway(GatewayCreationRequest creationRequest)
        {
            return _proxy.Put<GatewayCreationRequest, ObjectIdResponse>(creationRequest, "");
        }

        /// <summary>
        /// Uses the same verb and empty path as CreateGateway; only the request type differs.
        /// </summary>
        public ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 creationRequest)
        {
            return _proxy.Put<GatewayCreationRequestV2, ObjectIdResponse>(creationRequest, "");
        }

        public ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId)
        {
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(gatewayId, "");
        }

        /// <summary>
        /// Returns the ids of the terminals assigned to the given gateway, read through the gateway
        /// reader registered for DeviceIdsResponse.
        /// </summary>
        public DeviceIdsResponse GetGatewayAssignedTerminalsIds(ObjectIdRequest gatewayId)
        {
            return _proxy.Post<ObjectIdRequest, DeviceIdsResponse>(gatewayId, "/terminals/assigned");
        }

        /// <summary>
        /// Posts the login as a bare string body and returns the outcome as an
        /// ObjectOperationResponse.
        /// </summary>
        public ObjectOperationResponse CheckLogin(string login)
        {
            return _proxy.Post<string, ObjectOperationResponse>(login, "checklogin");
        }

        #endregion
    }
}
