/*
 * Keeps the simple wizard workflow but also blocks going back from the second page and from the
 * final page.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards
{
    public class DataWizardWorkflow : WizardSimpleWorkflow
    {
        public DataWizardWorkflow(IEnumerable<WizardPage> pages)
            : base(pages)
        {
        }

        public override bool CanNavigatePrevious
        {
            get
            {
                // Indexing Pages[1] requires at least two pages.
                return base.CanNavigatePrevious
                    && base.CurrentPage != base.Pages[1]
                    && !this.IsFinalPage;
            }
        }
    }
}
