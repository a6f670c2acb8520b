using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Users page of the users mass edit wizard: the tab's users, ticked from its selection; the
    /// ticked user ids go back into the context.
    /// </summary>
    internal sealed class UsersWizardViewModel : WizardPageViewModelBase
    {
        private readonly UserMassEditWizardContext _context;

        public UsersWizardViewModel(UserMassEditWizardContext context)
        {
            _context = context;
        }

        public UserViewModel[] Users
        {
            get { return _context.Users; }
        }

        public override void OnInit()
        {
            foreach (var user in Users)
            {
                user.PropertyChanged -= User_PropertyChanged;
                user.PropertyChanged += User_PropertyChanged;
                if (_context.SelectedUserIds != null && _context.SelectedUserIds.Contains(user.Id))
                {
                    user.IsSelected = true;
                }
            }
            IsValid = Users.Any(user => user.IsSelected);
            RaisePropertyChanged("Users");
        }

        public override bool ApplyPageChanges()
        {
            _context.SelectedUserIds = new HashSet<int>(Users.Where(user => user.IsSelected).Select(user => user.Id));
            return IsValid;
        }

        private void User_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsValid = Users.Any(user => user.IsSelected);
        }
    }
}
