/*
 * Holds one email address as a bindable value that notifies listeners through RaisePropertyChanged
 * whenever it actually changes.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items
{
    public class EmailItemViewModel : ViewModelBase
    {
        private string _email;

        public EmailItemViewModel(string email)
        {
            Email = email;
        }

        public string Email
        {
            get { return _email; }
            set
            {
                // Assigning an equal string raises no notification, because string == compares
                // contents rather than references.
                if (_email == value)
                    return;
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }
    }
}
