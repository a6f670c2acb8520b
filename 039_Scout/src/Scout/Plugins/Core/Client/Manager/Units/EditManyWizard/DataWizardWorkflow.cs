using Scout.Infrastructure.Client.Wizards;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Реализует поведение перехода по страницам мастера
    /// </summary>
    public class DataWizardWorkflow : WizardSimpleWorkflow
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pages">Страницы мастера</param>
        public DataWizardWorkflow(IEnumerable<WizardPage> pages)
            : base(pages)
        {
        }

        /// <summary>
        /// Определяет возможность перейти к предыдущей странице.
        /// </summary>
        public override bool CanNavigatePrevious
        {
            get
            {
                // Going back is blocked from the second page and from the final page, so the first
                // page can only be revisited before moving past it. Pages must hold at least two
                // entries, or the index throws.
                return base.CanNavigatePrevious
                    && CurrentPage != Pages[1]
                    && !IsFinalPage;
            }
        }
    }
}
