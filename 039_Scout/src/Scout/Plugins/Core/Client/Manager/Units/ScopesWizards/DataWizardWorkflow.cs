namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    using System.Collections.Generic;
    using Scout.Infrastructure.Client.Wizards;

    /// <summary>
    /// Step-by-step assistant of the unit share and move wizards: the same navigation as the
    /// terminals' one.
    /// </summary>
    public class DataWizardWorkflow : Terminals.ScopesWizards.DataWizardWorkflow
    {
        public DataWizardWorkflow(IEnumerable<WizardPage> pages)
            : base(pages)
        {
        }
    }
}
