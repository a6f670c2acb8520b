using System.Collections.Generic;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Lists the units whose new values fail their scopes' field masks (filled by the mass edit
    /// page); those units are left out of the save (GetValidSelectedUnits).
    /// </summary>
    public class ValidationViewModel : WizardPageViewModelBase
    {
        private readonly UnitMassEditWizardContext _context;

        public ValidationViewModel(UnitMassEditWizardContext context)
        {
            _context = context;
            IsValid = true;
        }

        public List<UnitFieldValidation> NotValidationUnitFields
        {
            get { return _context.NotValidationUnitFields; }
        }

        public override void OnNavigated()
        {
            // The list object stays the same across passes, so the grid is told to read it again.
            RaisePropertyChanged("NotValidationUnitFields");
        }
    }
}
