/*
 * Client-side repository that reaches gateway, port, translation and terminal data on a remote
 * service through one HTTP proxy. The constructor builds the proxy against the gateways base
 * service address and registers a reader/writer pair for each DTO the methods exchange, so it has
 * to finish before any request goes out. Every public method then makes a single proxy call: the
 * two list-all queries use Get, the rest Post their argument. Queries address read-only method
 * URIs and mutations write-only ones, with each method name looked up in the string table at call
 * time.
 */
using Scout.Infrastructure.Net.ScoutHttp;

using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Platform2;
using Scout.Plugins.Core.Platform2.GatewayPorts;
using Scout.Plugins.Core.Platform2.GatewayPorts.Serialization;
using Scout.Plugins.Core.Platform2.GatewayTranslations;
using Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Platform2.Gateways.Serialization;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units.Serialization;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Gateways2
{
    /// <summary>
    /// Holds no state besides the proxy, so nothing carries over between calls; V1 and V2 variants
    /// of the gateway queries and creation sit side by side on the same proxy.
    /// </summary>
    public sealed class HttpP2TerminalGatewayRepository : IP2GatewaysRepository
    {
        /// <summary>
        /// Created once in the constructor and shared by every method; its registered serializers
        /// decide how each request and response type is written and read.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpP2TerminalGatewayRepository(ScoutHttpConnection connection)
        {
            // Every method URI built below is relative to this gateways base service address, so
            // changing it moves all calls at once.
            this._proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.GatewaysBase), false);

            // One reader/writer instance is shared by the three object-operation types, which
            // carry ids in and out and report the results of most mutations here.
            var objectOperationsReader = new ObjectOperationsReader();
            var objectOperationsWriter = new ObjectOperationsWriter();

            // Each registration pairs a type with the writer used to send it and the reader used
            // to receive it; every argument and result type used below is registered in this
            // constructor except the plain string login posted by CheckeGatewayLogin.
            this._proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            this._proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            this._proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);

            // Covers both V1 and V2 gateway info shapes plus the update request, so GetAllGateways
            // and GetAllGatewaysV2 share serializer instances while reading different types.
            var gatewaysReader = new P2GatewaysReader();
            var gatewaysWriter = new P2GatewaysWriter();

            this._proxy.RegisterCustomSerialization<P2GatewayInfoCollection>(gatewaysWriter, gatewaysReader);
            this._proxy.RegisterCustomSerialization<P2GatewayInfo>(gatewaysWriter, gatewaysReader);
            this._proxy.RegisterCustomSerialization<P2GatewayInfoCollectionV2>(gatewaysWriter, gatewaysReader);
            this._proxy.RegisterCustomSerialization<P2GatewayInfoV2>(gatewaysWriter, gatewaysReader);
            this._proxy.RegisterCustomSerialization<P2GatewayUpdateRequest>(gatewaysWriter, gatewaysReader);

            // Terminal lists returned by GetGatewayTerminals and GetGatewayTerminalPreviews are
            // read with these unit serializers.
            var unitsReader = new UnitsReader();
            var unitsWriter = new UnitsWriter();

            this._proxy.RegisterCustomSerialization<TerminalDtoCollection>(unitsWriter, unitsReader);
            this._proxy.RegisterCustomSerialization<TerminalPreviewDtoCollection>(unitsWriter, unitsReader);

			// These serve GetGatewayPorts, GetGatewayPort and the create and update calls for
			// ports.
			var portsReader = new P2GatewayPortsReader();
			var portsWriter = new P2GatewayPortsWriter();

			this._proxy.RegisterCustomSerialization<P2GatewayPortInfoCollection>(portsReader, portsWriter);
			this._proxy.RegisterCustomSerialization<P2GatewayPortDto>(portsReader, portsWriter);
			this._proxy.RegisterCustomSerialization<P2GatewayPortCreateRequest>(portsReader, portsWriter);
			this._proxy.RegisterCustomSerialization<P2GatewayPortUpdateRequest>(portsReader, portsWriter);

			// These serve the translation queries and the create and update calls for
			// translations.
			var translationsReader = new P2GatewayTranslationsReader();
			var translationsWriter = new P2GatewayTranslationsWriter();

			this._proxy.RegisterCustomSerialization<P2GatewayTranslationInfoCollection>(translationsWriter, translationsReader);
			this._proxy.RegisterCustomSerialization<P2GatewayTranslationDto>(translationsWriter, translationsReader);
			this._proxy.RegisterCustomSerialization<P2GatewayTranslationCreateRequest>(translationsWriter, translationsReader);
			this._proxy.RegisterCustomSerialization<P2GatewayTranslationUpdateRequest>(translationsWriter, translationsReader);

            // Only the two creation requests are registered here; both creation methods answer
            // with an ObjectIdResponse, which is registered above.
            var gatewayReader = new GatewayReader();
            var gatewayWriter = new GatewayWriter();

            this._proxy.RegisterCustomSerialization<GatewayCreationRequest>(gatewayWriter, gatewayReader);
            this._proxy.RegisterCustomSerialization<GatewayCreationRequestV2>(gatewayWriter, gatewayReader);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public P2GatewayInfoCollection GetAllGateways()
        {
            // Get sends no body, so the URI alone selects the full list; the V2 counterpart
            // differs only in method name and result type.
            return this._proxy.Get<P2GatewayInfoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106790)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public P2GatewayInfo GetGateway(ObjectIdRequest request)
        {
            // The id travels in a posted ObjectIdRequest body rather than in the URI.
            return this._proxy.Post<ObjectIdRequest, P2GatewayInfo>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106812)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectOperationResponse CheckeGatewayLogin(string login)
        {
            // The login text is posted as is, and the answer comes back as an
            // ObjectOperationResponse rather than a bool, so callers read the check's outcome from
            // that response.
            return this._proxy.Post<string, ObjectOperationResponse>(login, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106882)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalDtoCollection GetGatewayTerminals(ObjectIdRequest gatewayId)
        {
            // Takes a gateway id and returns full terminal DTOs; GetGatewayTerminalPreviews posts
            // the same id to a different method for a preview collection.
            return this._proxy.Post<ObjectIdRequest, TerminalDtoCollection>(gatewayId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106926)));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayPortInfoCollection GetGatewayPorts(ObjectIdRequest gatewayId)
		{
			// The argument is a gateway id, while GetGatewayPort takes a port id; both are the
			// same ObjectIdRequest type, so the compiler cannot tell them apart.
			return this._proxy.Post<ObjectIdRequest, P2GatewayPortInfoCollection>(gatewayId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(107022)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayPortDto GetGatewayPort(ObjectIdRequest portId)
		{
			return this._proxy.Post<ObjectIdRequest, P2GatewayPortDto>(portId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(107054)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayTranslationInfoCollection GetGatewayTranslations(ObjectIdRequest gatewayId)
		{
			// Same pattern as GetGatewayPorts, but yields the gateway's translations.
			return this._proxy.Post<ObjectIdRequest, P2GatewayTranslationInfoCollection>(gatewayId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(107068)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayTranslationDto GetGatewayTranslation(ObjectIdRequest translationId)
		{
			// translationId names one translation, not its gateway.
			return this._proxy.Post<ObjectIdRequest, P2GatewayTranslationDto>(translationId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(107114)));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectIdResponse CreateGateway(GatewayCreationRequest request)
        {
            // Returns only the new id in an ObjectIdResponse, so a caller needing full details
            // must fetch them afterwards, for example with GetGateway.
            return this._proxy.Post<GatewayCreationRequest, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107140)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId)
        {
            // Deletion is by id alone; this method adds no checks of its own and hands back
            // whatever ObjectOperationResponse the proxy reads.
            return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(gatewayId, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107212)));
        }

        #region IP2GatewaysRepository Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectOperationResponse UpdateGateway(P2GatewayUpdateRequest request)
        {
            // The whole P2GatewayUpdateRequest is posted in one call, written by the gateways
            // writer registered in the constructor.
            return this._proxy.Post<P2GatewayUpdateRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107246)));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectIdResponse CreateGatewayPort(P2GatewayPortCreateRequest request)
		{
			// Returns the new port's id; wrapped in an ObjectIdRequest it feeds GetGatewayPort and
			// the other port calls.
			return this._proxy.Post<P2GatewayPortCreateRequest, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107280)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse UpdateGatewayPort(P2GatewayPortUpdateRequest updatedPort)
		{
			// Posts the changed port and reports the outcome through an ObjectOperationResponse.
			return this._proxy.Post<P2GatewayPortUpdateRequest, ObjectOperationResponse>(updatedPort, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107310)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse DeleteGatewayPort(ObjectIdRequest request)
		{
			// Delete, start and stop for ports all take the same ObjectIdRequest and differ only
			// in the method name looked up for the URI.
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107340)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse StartGatewayPort(ObjectIdRequest request)
		{
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107370)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse StopGatewayPort(ObjectIdRequest request)
		{
			// This class keeps no record of whether a port is running, so calling start or stop
			// twice sends two requests.
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107398)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectIdResponse CreateGatewayTranslation(P2GatewayTranslationCreateRequest request)
		{
			// Returns the new translation's id, in the same ObjectIdResponse shape as
			// CreateGatewayPort.
			return this._proxy.Post<P2GatewayTranslationCreateRequest, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107424)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse UpdateGatewayTranslation(P2GatewayTranslationUpdateRequest request)
		{
			// Posts the translation update request with the translation serializers registered in
			// the constructor.
			return this._proxy.Post<P2GatewayTranslationUpdateRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107468)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse DeleteGatewayTranslation(ObjectIdRequest request)
		{
			// Translation delete, start and stop mirror the port versions, each posting an id to
			// its own write-only method.
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107512)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse StartGatewayTranslation(ObjectIdRequest request)
		{
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107556)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectOperationResponse StopGatewayTranslation(ObjectIdRequest request)
		{
			// As with ports, no local state is checked or changed; each call is one request.
			return this._proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107598)));
		}

        #endregion

        #region IP2GatewaysRepository Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayInfoCollectionV2 GetAllGatewaysV2()
		{
			// The V2 list is read with the same gateways reader as V1 but into
			// P2GatewayInfoCollectionV2.
			return this._proxy.Get<P2GatewayInfoCollectionV2>(ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106832)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public P2GatewayInfoV2 GetGatewayV2(ObjectIdRequest request)
		{
			// Returns the V2 shape for one gateway id from a method name separate from
			// GetGateway's.
			return this._proxy.Post<ObjectIdRequest, P2GatewayInfoV2>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106858)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TerminalPreviewDtoCollection GetGatewayTerminalPreviews(ObjectIdRequest gatewayId)
		{
			// The result type is registered with the unit serializers, not the gateway ones.
			return this._proxy.Post<ObjectIdRequest, TerminalPreviewDtoCollection>(gatewayId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(StringTable.StringLookup.GetResourceString(106966)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 request)
		{
			// V2 creation posts its own request type to a separate write-only method and, like
			// CreateGateway, returns only the new id.
			return this._proxy.Post<GatewayCreationRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(StringTable.StringLookup.GetResourceString(107174)));
		}
        #endregion
	}
}
