using System.Linq;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// First page of the unit mass edit wizard. The units come ready in the context from the unit
    /// tab, so there is nothing to load: the page only says so, and lets the wizard go on when
    /// there is a unit to edit.
    /// </summary>
    public class WelcomePageViewModel : WizardPageViewModelBase
    {
        private readonly UnitMassEditWizardContext _context;

        public WelcomePageViewModel(UnitMassEditWizardContext context)
        {
            _context = context;
        }

        public string Header { get; private set; }

        public string Comment { get; private set; }

        public override void OnInit()
        {
            bool hasUnits = _context.Units != null && _context.Units.Any();
            Header = hasUnits ? Resources.WelcomePageViewModel_PrepairedHeader : Resources.WelcomePageViewModel_PrepairingErrorHeader;
            Comment = hasUnits ? Resources.WelcomePageViewModel_PrepairedComment : Resources.WelcomePageViewModel_PrepairingErrorComment;
            RaisePropertyChanged("Header");
            RaisePropertyChanged("Comment");
            IsValid = hasUnits;
        }
    }
}
