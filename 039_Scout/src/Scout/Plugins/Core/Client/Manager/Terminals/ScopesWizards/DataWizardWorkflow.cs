namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
    using System.Collections.Generic;
    using Scout.Infrastructure.Client.Wizards;

    /// <summary>
    /// Implementation of a step-by-step assistant to visualize the creation of a terminal to display
    /// </summary>
    public class DataWizardWorkflow : WizardSimpleWorkflow
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="pages">Дочерние страницы активного мастера</param>
        public DataWizardWorkflow(IEnumerable<WizardPage> pages)
            : base(pages)
        {
        }

        /// <summary>
        /// Availability of previous page navigation
        /// </summary>
        public override bool CanNavigatePrevious
        {
            get
            {
                // Going back is blocked on the page at index 1 and on the final page. Pages must
                // therefore hold at least two items, or the indexer throws.
                return base.CanNavigatePrevious && this.CurrentPage != this.Pages[1] && !this.IsFinalPage;
            }
        }
    }
}
