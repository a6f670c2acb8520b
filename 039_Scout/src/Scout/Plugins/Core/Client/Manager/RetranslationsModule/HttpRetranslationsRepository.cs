/*
 * Sends retranslation management calls to the server over a Scout HTTP connection and returns the
 * typed responses. The constructor builds one proxy rooted at the retranslations service base URI
 * and registers custom readers and writers for every request and response type used here. Each
 * public method then makes a single Get or Post through that proxy to a method URI whose name is
 * looked up in the string table by number. Lookups build read-only method URIs, while create,
 * update, delete, start and stop build write-only ones.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Retranslations.Serialization;
using StringTable;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule
{
    public sealed class HttpRetranslationsRepository : IClientRetranslationsRepository, IRepository
    {
        /// <summary>
        /// The one proxy shared by every method, set once in the constructor.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpRetranslationsRepository(ScoutHttpConnection connection)
        {
            // The proxy holds the service base, so the calls below pass only a method URI.
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.RetranslationsBase), false);

            // One reader/writer pair is shared by the three generic object-operation types: the id
            // request, the id response and the operation result.
            ObjectOperationsReader objectOperationsReader = new ObjectOperationsReader();
            ObjectOperationsWriter objectOperationsWriter = new ObjectOperationsWriter();
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);

            // A second pair handles the seven retranslation-specific DTOs and collections that the
            // methods below send or receive.
            RetranslationsReader retranslationsReader = new RetranslationsReader();
            RetranslationsWriter retranslationsWriter = new RetranslationsWriter();
            _proxy.RegisterCustomSerialization<RetranslationPreviewDtoCollection>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<RetranslationPreviewDto>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<RetranslationCreationRequest>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<RetranslationUpdateRequest>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<TerminalIdsCollection>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<RetranslationCustomSerialIdDtosCollection>(retranslationsWriter, retranslationsReader);
            _proxy.RegisterCustomSerialization<RetranslatorStatusDtosCollection>(retranslationsWriter, retranslationsReader);
        }

        /// <summary>
        /// Parameterless GET that returns the whole preview collection.
        /// </summary>
        public RetranslationPreviewDtoCollection GetAllRetranslations()
        {
            return _proxy?.Get<RetranslationPreviewDtoCollection>(
                ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringLookup.GetResourceString(30430)));
        }

        /// <summary>
        /// A single-item lookup is a POST with the id in the body, yet it still uses a read-only
        /// method URI.
        /// </summary>
        public RetranslationPreviewDto GetRetranslation(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, RetranslationPreviewDto>(retranslationId,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringLookup.GetResourceString(30464)));
        }

        /// <summary>
        /// The creation request is written by the retranslations writer, and the ObjectIdResponse
        /// is read back by the object-operations reader.
        /// </summary>
        public ObjectIdResponse CreateRetranslation(RetranslationCreationRequest request)
        {
            return _proxy?.Post<RetranslationCreationRequest, ObjectIdResponse>(request,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringLookup.GetResourceString(30496)));
        }

        /// <summary>
        /// Returns the generic operation result rather than the updated DTO.
        /// </summary>
        public ObjectOperationResponse UpdateRetranslation(RetranslationUpdateRequest request)
        {
            return _proxy?.Post<RetranslationUpdateRequest, ObjectOperationResponse>(request,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringLookup.GetResourceString(30544)));
        }

        /// <summary>
        /// Delete, start and stop have the same shape: an id goes in and an ObjectOperationResponse
        /// comes back over a write-only URI. Only the string table key differs.
        /// </summary>
        public ObjectOperationResponse DeleteRetranslation(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, ObjectOperationResponse>(retranslationId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringLookup.GetResourceString(30592)));
        }

        public ObjectOperationResponse StartRetranslation(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, ObjectOperationResponse>(retranslationId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringLookup.GetResourceString(30640)));
        }

        public ObjectOperationResponse StopRetranslation(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, ObjectOperationResponse>(retranslationId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringLookup.GetResourceString(30686)));
        }

        /// <summary>
        /// Read call sent as a POST because it needs the retranslation id in the body.
        /// </summary>
        public TerminalIdsCollection GetRetranslationAssignedTerminalIds(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, TerminalIdsCollection>(retranslationId,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringLookup.GetResourceString(30730)));
        }

        public RetranslationCustomSerialIdDtosCollection GetRetranslationCustomSerialIds(ObjectIdRequest retranslationId)
        {
            return _proxy?.Post<ObjectIdRequest, RetranslationCustomSerialIdDtosCollection>(retranslationId,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringLookup.GetResourceString(30808)));
        }

        /// <summary>
        /// Parameterless GET like GetAllRetranslations, but it returns status DTOs instead of
        /// previews.
        /// </summary>
        public RetranslatorStatusDtosCollection GetAllRetranslatorStatuses()
        {
            return _proxy?.Get<RetranslatorStatusDtosCollection>(
                ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringLookup.GetResourceString(30878)));
        }
    }
}
