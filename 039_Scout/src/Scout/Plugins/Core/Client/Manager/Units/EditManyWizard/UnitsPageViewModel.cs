using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Units page of the unit mass edit wizard: the context's units, ticked from the tab's
    /// selection. The ticks stay on the context's units, which the later pages read
    /// (GetValidSelectedUnits). The recalculation wizard's units page is the same page over its
    /// own context.
    /// </summary>
    public class UnitsPageViewModel : WizardPageViewModelBase
    {
        private readonly Func<IList<UnitViewModel>> _getUnits;
        private readonly Func<HashSet<int>> _getSelectedUnitIds;
        private readonly Action<HashSet<int>> _setSelectedUnitIds;

        public UnitsPageViewModel(UnitMassEditWizardContext context)
            : this(() => context.Units, () => context.SelectedUnitIds, ids => context.SelectedUnitIds = ids)
        {
        }

        protected UnitsPageViewModel(Func<IList<UnitViewModel>> getUnits, Func<HashSet<int>> getSelectedUnitIds, Action<HashSet<int>> setSelectedUnitIds)
        {
            _getUnits = getUnits;
            _getSelectedUnitIds = getSelectedUnitIds;
            _setSelectedUnitIds = setSelectedUnitIds;
            CheckAllCommand = new DelegateCommand(() => CheckAll(true));
            UncheckAllCommand = new DelegateCommand(() => CheckAll(false));
        }

        public DelegateCommand CheckAllCommand { get; private set; }

        public DelegateCommand UncheckAllCommand { get; private set; }

        public IList<UnitViewModel> Units
        {
            get { return _getUnits(); }
        }

        public override void OnInit()
        {
            var selectedUnitIds = _getSelectedUnitIds();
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
            _setSelectedUnitIds(new HashSet<int>(Units.Where(unit => unit.IsSelected).Select(unit => unit.UnitId)));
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
