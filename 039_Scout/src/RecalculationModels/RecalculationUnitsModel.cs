using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Units;

namespace RecalculationModels
{
    /// <summary>
    /// Units page of the recalculation wizard: the owned units offered, ticked from the tab's
    /// selection; the ticked unit ids go back into the model for the finish page's request.
    /// </summary>
    internal sealed class RecalculationUnitsModel : WizardPageViewModelBase
    {
        private readonly UnitScopeModel _model;

        public RecalculationUnitsModel(UnitScopeModel model)
        {
            _model = model;
            CheckAllCommand = new DelegateCommand(() => CheckAll(true));
            UncheckAllCommand = new DelegateCommand(() => CheckAll(false));
        }

        public DelegateCommand CheckAllCommand { get; private set; }

        public DelegateCommand UncheckAllCommand { get; private set; }

        public List<UnitViewModel> Units
        {
            get { return _model.Units; }
        }

        public override void OnInit()
        {
            var selectedUnitIds = _model.GetSelectedUnitIds();
            foreach (var unit in Units)
            {
                unit.PropertyChanged -= Unit_PropertyChanged;
                unit.PropertyChanged += Unit_PropertyChanged;
                if (selectedUnitIds != null && selectedUnitIds.Contains(unit.UnitId))
                {
                    unit.IsSelected = true;
                }
            }
            IsValid = Units.Any(unit => unit.IsSelected);
            RaisePropertyChanged("Units");
        }

        public override bool ApplyPageChanges()
        {
            _model.SetSelectedUnitIds(new HashSet<int>(Units.Where(unit => unit.IsSelected).Select(unit => unit.UnitId)));
            return IsValid;
        }

        private void CheckAll(bool value)
        {
            foreach (var unit in Units)
            {
                unit.IsSelected = value;
            }
        }

        private void Unit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsValid = Units.Any(unit => unit.IsSelected);
        }
    }
}
