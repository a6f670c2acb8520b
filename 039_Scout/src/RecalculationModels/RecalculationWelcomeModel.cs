using System.Linq;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace RecalculationModels
{
    /// <summary>
    /// First page of the recalculation wizard. The units come ready in the model from the unit
    /// tab (the service health was checked before the wizard opened), so the page only says so
    /// and lets the wizard go on when there is a unit to recalculate.
    /// </summary>
    internal sealed class RecalculationWelcomeModel : WizardPageViewModelBase
    {
        private readonly UnitScopeModel _model;

        public RecalculationWelcomeModel(UnitScopeModel model)
        {
            _model = model;
        }

        public string Header { get; private set; }

        public string Comment { get; private set; }

        public override void OnInit()
        {
            bool hasUnits = _model.Units != null && _model.Units.Any();
            Header = hasUnits ? Resources.WelcomePageViewModel_PrepairedHeader : Resources.WelcomePageViewModel_PrepairingErrorHeader;
            Comment = hasUnits ? Resources.WelcomePageViewModel_PrepairedComment : Resources.WelcomePageViewModel_PrepairingErrorComment;
            RaisePropertyChanged("Header");
            RaisePropertyChanged("Comment");
            IsValid = hasUnits;
        }
    }
}
