using System.Collections.Generic;
using AssignWizards;
using Scout.Plugins.Core.Billings;
using Scout.Plugins.Core.Client.Billings;
using UnitScopes;

namespace AssignFinishPages
{
    /// <summary>
    /// Finish page of the wizard that assigns terminals to a company: assigns each selected terminal to the chosen company
    /// for billing (what the terminal grid's assigned-company column reads back through BillingModel.RequestGetAssignmentInfo).
    /// </summary>
    internal class AssignFinishViewModel : ScopeAssignmentPageBase
    {
        public AssignFinishViewModel(AssignContext context)
        {
            Context = context;
        }

        protected AssignContext Context { get; private set; }

        protected override HashSet<int> GetObjectIds()
        {
            return Context.GetExistingDevicesIds();
        }

        /// <summary>
        /// Assigns one terminal to the company chosen on the scope page; the page saves on a worker thread, so the
        /// request is waited for.
        /// </summary>
        protected override void SaveInternal(int terminalId)
        {
            BillingModel.Instance.RequestAssignCompanyTerminals(new BillingAssignmentRequest
            {
                CompanyId = Context.SelectedScopeId.Value,
                TerminalIds = new[] { terminalId }
            }).Wait();
        }
    }
}
