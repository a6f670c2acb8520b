namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    using System.Collections.Generic;
    using Scout.Infrastructure.Client.Wizards;

    /// <summary>
    /// Step-by-step assistant of the unit share and move wizards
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
