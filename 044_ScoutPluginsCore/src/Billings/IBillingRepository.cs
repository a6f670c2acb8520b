using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Billings
{
    public interface IBillingRepository : IRepository
    {
        BillingInfoResponse GetBillingInfo();
        /// <summary>
        /// Same response as GetBillingInfo, narrowed to the one company in the request.
        /// </summary>
        BillingInfoResponse GetBillingInfoFiltered(ObjectIdRequest companyId);
        BillingAssignmentResponse AssignCompanyTerminals(BillingAssignmentRequest request);
        /// <summary>
        /// Takes terminal ids and returns their current billing assignments.
        /// </summary>
        BillingAssignmentInfoCollection GetAssignmentInfo(ObjectIdsRequest terminalIds);

        /// <summary>
        /// Takes terminal ids and returns the types of the licenses each terminal holds.
        /// </summary>
        TerminalLicensesInfoCollection GetTerminalLicensesInfo(ObjectIdsRequest terminalIds);
    }
}
