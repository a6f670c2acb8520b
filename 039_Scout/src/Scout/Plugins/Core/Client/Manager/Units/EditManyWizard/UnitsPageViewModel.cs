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
    /// (GetValidSelectedUnits).
    /// </summary>
    public class UnitsPageViewModel : WizardPageViewModelBase
    {
        private readonly UnitMassEditWizardContext _context;

        public UnitsPageViewModel(UnitMassEditWizardContext context)
        {
            _context = context;
            CheckAllCommand = new DelegateCommand(() => CheckAll(true));
            UncheckAllCommand = new DelegateCommand(() => CheckAll(false));
        }

        public DelegateCommand CheckAllCommand { get; private set; }

        public DelegateCommand UncheckAllCommand { get; private set; }

        public UnitViewModel[] Units
        {
            get { return _context.Units; }
        }

        public override void OnInit()
        {
            foreach (var unit in Units)
            {
                unit.PropertyChanged -= Unit_PropertyChanged;
                unit.PropertyChanged += Unit_PropertyChanged;
                if (_context.SelectedUnitIds != null && _context.SelectedUnitIds.Contains(unit.UnitId))
                {
                    unit.IsSelected = true;
                }
            }
            IsValid = Units.Any(unit => unit.IsSelected);
            RaisePropertyChanged("Units");
        }

        public override bool ApplyPageChanges()
        {
            _context.SelectedUnitIds = new HashSet<int>(Units.Where(unit => unit.IsSelected).Select(unit => unit.UnitId));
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
