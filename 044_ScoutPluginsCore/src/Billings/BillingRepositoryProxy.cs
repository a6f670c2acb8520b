namespace Scout.Plugins.Core.Billings
{
    using System;

    using Scout.Infrastructure.Net.Communication;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Billings.Serialization;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.ObjectOperations.Serialization;

    /// <summary>
    /// Client-side IBillingRepository that turns each call into a message for the BillingRepository
    /// handler over an ICommunicator. Arguments are encoded to Base64, with ObjectOperationsWriter
    /// for id requests and BillingsWriter for the assignment request. Each is passed to Send with
    /// an operation name, and the returned string is decoded with BillingsReader into the typed
    /// result. Apart from the communicator and its reusable serializers, it keeps no state between
    /// calls.
    /// </summary>
    public class BillingRepositoryProxy : IBillingRepository
    {
        /// <summary>
        /// Must match BillingRepositoryHandler.HandlerName.
        /// </summary>
        private const string Handler = "BillingRepository";

        private readonly ICommunicator _communicator;

        private readonly BillingsReader _billingsReader = new BillingsReader();

        private readonly BillingsWriter _billingsWriter = new BillingsWriter();

        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        public BillingRepositoryProxy(ICommunicator communicator)
        {
            if (communicator == null)
            {
                throw new ArgumentNullException("communicator");
            }

            _communicator = communicator;
        }

        public BillingInfoResponse GetBillingInfo()
        {
            // There is no argument to send, so the request string is null; the fourth Send
            // argument is null in every call of this class.
            var response = _communicator.Send(Handler, "GetBillingInfo", null, null);

            // BillingsReader returns null from its version dispatch when the reply carries a
            // version it does not know, so a format mismatch shows up as a null result here.
            return CustomSerializer.Instance.DeserializeBase64<BillingInfoResponse>(_billingsReader, response);
        }

        public BillingInfoResponse GetBillingInfoFiltered(ObjectIdRequest companyId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, companyId);

            var response = _communicator.Send(Handler, "GetBillingInfoFiltered", request, null);

            return CustomSerializer.Instance.DeserializeBase64<BillingInfoResponse>(_billingsReader, response);
        }

        public BillingAssignmentResponse AssignCompanyTerminals(BillingAssignmentRequest request)
        {
            // The request is encoded with BillingsWriter because the handler decodes it with
            // BillingsReader; the two must agree on its layout.
            var requestString = CustomSerializer.Instance.SerializeBase64(_billingsWriter, request);

            var response = _communicator.Send(Handler, "AssignCompanyTerminals", requestString, null);

            return CustomSerializer.Instance.DeserializeBase64<BillingAssignmentResponse>(_billingsReader, response);
        }

        public BillingAssignmentInfoCollection GetAssignmentInfo(ObjectIdsRequest terminalIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, terminalIds);

            var response = _communicator.Send(Handler, "GetAssignmentInfo", request, null);

            return CustomSerializer.Instance.DeserializeBase64<BillingAssignmentInfoCollection>(_billingsReader, response);
        }

        public TerminalLicensesInfoCollection GetTerminalLicensesInfo(ObjectIdsRequest terminalIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, terminalIds);

            var response = _communicator.Send(Handler, "GetTerminalLicensesInfo", request, null);

            return CustomSerializer.Instance.DeserializeBase64<TerminalLicensesInfoCollection>(_billingsReader, response);
        }
    }
}
