/*
 * Asks the user to confirm a wizard page's binding changes when the change looks large. Subclasses
 * supply the added, removed and total counts. ApplyPageChanges shows the added and removed counts
 * and returns the answer, or true when no question is needed.
 */
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager;
using System;

namespace Scout.Plugins.Core.Client.Manager
{
    public abstract class BindingPageViewModelBase : WizardPageViewModelBase
    {
        protected abstract int NumberOfAddedAmongAffectedObjects { get; }
        protected abstract int NumberOfRemovedAmongAffectedObjects { get; }
        protected abstract int NumberOfAllObjects { get; }

        public override bool ApplyPageChanges()
        {
            var result = true;

            // Zero objects is caught before the ratio is computed. The double cast keeps the ratio
            // from truncating: for example, 3 added plus 2 removed out of 20 gives 0.25, not 0.
            if (NumberOfAllObjects >= TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn || NumberOfAllObjects == 0
                || ((NumberOfAddedAmongAffectedObjects + NumberOfRemovedAmongAffectedObjects) / (double)NumberOfAllObjects) >= TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn)
            {

                DialogHelper.ShowQuestion(Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects
                    + NumberOfAddedAmongAffectedObjects
                    + System.Environment.NewLine
                    + Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects
                    + NumberOfRemovedAmongAffectedObjects,
                    isOk => result = isOk ?? false);
            }

            return result;
        }
    }
    
    
}
