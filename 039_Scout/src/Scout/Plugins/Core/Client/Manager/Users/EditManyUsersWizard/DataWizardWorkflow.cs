using Scout.Infrastructure.Client.Wizards;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Wizard workflow for mass user editing that limits backward navigation.
    /// </summary>
    public class DataWizardWorkflow
        : WizardSimpleWorkflow
    {
        public DataWizardWorkflow(IEnumerable<WizardPage> pages)
            : base(pages)
        {
        }

        /// <summary>
        /// Gets a value indicating whether [can navigate previous].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [can navigate previous]; otherwise, <c>false</c>.
        /// </value>
        public override bool CanNavigatePrevious
        {
            get
            {
                // Going back is blocked on the second page and on the final page; Pages must hold
                // at least two pages or the index throws.
                return base.CanNavigatePrevious && CurrentPage != Pages[1] && IsFinalPage == false;
            }
        }
    }
}
