namespace Scout.Plugins.Core.Billings
{
    using Scout.Infrastructure.Net.ScoutHttp;
    using Scout.Plugins.Core.Billings.Serialization;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.ObjectOperations.Serialization;

    /// <summary>
    /// Implements the billing repository over HTTP through a ScoutHttpProxy rooted at the billing
    /// base URI. The constructor registers a custom binary serializer for every type the methods
    /// send or receive. Each method then maps to one named endpoint: Get for the parameterless
    /// report and Post for the rest. Reading operations use read-only method URIs, and only the
    /// terminal assignment uses a write-only one.
    /// </summary>
    public class HttpBillingRepository : IBillingRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpBillingRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.BillingBase), false);

            //billing serializers 
            var billingsReader = new BillingsReader();
            var billingsWriter = new BillingsWriter();

            // Every request and response type passed to Get or Post below is registered here; a
            // new method with a new type needs its own registration to go through these
            // serializers.
            _proxy.RegisterCustomSerialization<BillingInfoResponse>(billingsWriter, billingsReader);
            _proxy.RegisterCustomSerialization<BillingAssignmentResponse>(billingsWriter, billingsReader);
            _proxy.RegisterCustomSerialization<BillingAssignmentRequest>(billingsWriter, billingsReader);
            _proxy.RegisterCustomSerialization<BillingAssignmentInfoCollection>(billingsWriter, billingsReader);
            _proxy.RegisterCustomSerialization<TerminalLicensesInfoCollection>(billingsWriter, billingsReader);

            var reader = new ObjectOperationsReader();
            var writer = new ObjectOperationsWriter();

            // Id requests belong to the object-operations format, so they get that reader and
            // writer rather than the billing ones.
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(writer, reader);
        }

        public BillingInfoResponse GetBillingInfo()
        {
            // Needs no request body, so this is the only call made with Get.
            return _proxy.Get<BillingInfoResponse>(
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("getbillinginfo"));
        }

        public BillingInfoResponse GetBillingInfoFiltered(ObjectIdRequest companyId)
        {
            return _proxy.Post<ObjectIdRequest, BillingInfoResponse>(companyId, 
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("getbillinginfofiltered"));
        }

        public BillingAssignmentResponse AssignCompanyTerminals(BillingAssignmentRequest request)
        {
            // The only write operation, and so the only endpoint built with a write-only method
            // URI.
            return _proxy.Post<BillingAssignmentRequest, BillingAssignmentResponse>(request, 
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("assigncompanyterminals"));
        }

        public BillingAssignmentInfoCollection GetAssignmentInfo(ObjectIdsRequest terminalIds)
        {
            return _proxy.Post<ObjectIdsRequest, BillingAssignmentInfoCollection>(terminalIds, 
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("getassignmentinfo"));
        }

        public TerminalLicensesInfoCollection GetTerminalLicensesInfo(ObjectIdsRequest terminalIds)
        {
            return _proxy.Post<ObjectIdsRequest, TerminalLicensesInfoCollection>(terminalIds, 
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("getterminallicensesinfo"));
        }
    }
}
