using System.Collections.Generic;
using AssignWizards;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Scopes;
using UnitScopes;

namespace AssignFinishPages
{
    /// <summary>
    /// Finish page of the wizard that assigns terminals to a company: adds the chosen company scope to each selected terminal.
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
        /// Adds the company scope chosen on the scope page to one terminal; nothing is unassigned.
        /// </summary>
        protected override void SaveInternal(int terminalId)
        {
            TerminalsModel.Instance.AssignScopes(new ObjectScopesAssignment(terminalId,
                new[] { Context.SelectedScopeId.Value },
                new int[0]));
        }
    }
}
