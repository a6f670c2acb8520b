using System.Linq;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// Properties page of the terminal mass edit wizard: the config access written to every chosen
    /// terminal (NotChange keeps each terminal's own).
    /// </summary>
    public class MassEditViewModel : WizardPageViewModelBase
    {
        private readonly TerminalsMassEditWizardContext _context;
        private TerminalConfigAccessViewModel _selectedConfigAccess;

        public MassEditViewModel(TerminalsMassEditWizardContext context)
        {
            _context = context;
            AvailableConfigAccess = context.AvailableConfigAccess ?? new TerminalConfigAccessViewModel[0];
            _selectedConfigAccess = AvailableConfigAccess.FirstOrDefault(item => item.ConfigAccessType == context.SelectedConfigAccess);
            IsValid = true;
        }

        public TerminalConfigAccessViewModel[] AvailableConfigAccess { get; private set; }

        public TerminalConfigAccessViewModel SelectedConfigAccess
        {
            get { return _selectedConfigAccess; }
            set
            {
                _selectedConfigAccess = value;
                RaisePropertyChanged("SelectedConfigAccess");
            }
        }

        public override bool ApplyPageChanges()
        {
            if (_selectedConfigAccess != null)
            {
                _context.SelectedConfigAccess = _selectedConfigAccess.ConfigAccessType;
            }

            return true;
        }
    }
}
