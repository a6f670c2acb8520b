/*
 * Receives communicator messages addressed to the billing repository and picks an operation by the
 * message's Method string. For each operation it decodes the Base64 argument with
 * ObjectOperationsReader or BillingsReader, calls the injected IBillingRepository, and returns the
 * result encoded with BillingsWriter as Base64. BillingRepositoryProxy is the sending side, so its
 * handler name and method strings must match the ones used here. A missing message, missing method
 * or unknown method produces null rather than an exception.
 */
namespace Scout.Plugins.Core.Billings
{
    using System;

    using Scout.Infrastructure.Net.Communication;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Billings.Serialization;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.ObjectOperations.Serialization;

    public class BillingRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// Must equal the handler name BillingRepositoryProxy sends, or its messages never reach
        /// this class.
        /// </summary>
        public const string HandlerName = "BillingRepository";

        private readonly IBillingRepository _billingRepository;

        /// <summary>
        /// These serializers are created once per handler and reused for every message it handles.
        /// </summary>
        private readonly BillingsReader _billingsReader = new BillingsReader();

        private readonly BillingsWriter _billingsWriter = new BillingsWriter();

        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();

        public BillingRepositoryHandler(IBillingRepository billingRepository)
        {
            if (billingRepository == null)
            {
                throw new ArgumentNullException("billingRepository");
            }

            _billingRepository = billingRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A null message or method gives a null reply instead of an exception.
            if (message == null || message.Method == null) return null;
            // The switch compares strings exactly and is case-sensitive, so each label must match
            // the proxy's string character for character.
            switch (message.Method)
            {
                case "GetBillingInfo":
                    // This operation takes no argument, so message.Argument is ignored here.
                    return GetBillingInfo();
                case "GetBillingInfoFiltered":
                    return GetBillingInfoFiltered(message.Argument);
                case "AssignCompanyTerminals":
                    return AssignCompanyTerminals(message.Argument);
                case "GetAssignmentInfo":
                    return GetAssignmentInfo(message.Argument);
                case "GetTerminalLicensesInfo":
                    return GetTerminalLicensesInfo(message.Argument);
                default:
                    return null;
            }
        }

        private string GetBillingInfo()
        {
            var info = _billingRepository.GetBillingInfo();
            
            return CustomSerializer.Instance.SerializeBase64(_billingsWriter, info);
        }

        private string GetBillingInfoFiltered(string requestString)
        {
            // Despite its name, the variable holds the whole decoded ObjectIdRequest, which is
            // passed on unchanged.
            var companyId =
                CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, requestString);

            var info = _billingRepository.GetBillingInfoFiltered(companyId);

            return CustomSerializer.Instance.SerializeBase64(_billingsWriter, info);
        }

        private string AssignCompanyTerminals(string requestString)
        {
            // The assignment request is a billing type, so it is decoded with BillingsReader,
            // while the id requests in the other operations use ObjectOperationsReader.
            var request = CustomSerializer.Instance.DeserializeBase64<BillingAssignmentRequest>(_billingsReader, requestString);

            var response = _billingRepository.AssignCompanyTerminals(request);
            return CustomSerializer.Instance.SerializeBase64(_billingsWriter, response);
        }

        private string GetAssignmentInfo(string requestString)
        {
            var terminalIds = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, requestString);

            var info = _billingRepository.GetAssignmentInfo(terminalIds);
            return CustomSerializer.Instance.SerializeBase64(_billingsWriter, info);
        }

        private string GetTerminalLicensesInfo(string requestString)
        {
            var terminalIds = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, requestString);

            var info = _billingRepository.GetTerminalLicensesInfo(terminalIds);
            return CustomSerializer.Instance.SerializeBase64(_billingsWriter, info);
        }
    }
}
