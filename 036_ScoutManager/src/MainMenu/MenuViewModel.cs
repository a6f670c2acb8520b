/*
 * Menu view model that exposes an exit command, which logs the user out through the shared
 * AuthorizationController. The command is enabled only while CanLogout is true, and changing
 * CanLogout tells bound controls to re-check it.
 */
using System.Windows;
using System.Windows.Input;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Commands;

namespace Scout.Manager.MainMenu
{
    public class MenuViewModel : ViewModelBase
    {
        #region ICommand Exit

        private readonly DelegateCommand exitCommand = null;
        public ICommand ExitCommand
        {
            get { return exitCommand; }
        }

        public MenuViewModel()
        {
            exitCommand = new DelegateCommand(Exit, CanExit);
            // This must come after the command is created, because the setter calls
            // exitCommand.RaiseCanExecuteChanged and would hit a null command otherwise.
            this.CanLogout = true;
        }

        private bool canLogout;
        public bool CanLogout
        {
            get
            {
                return this.canLogout;
            }
            set
            {
                this.canLogout = value;
                // Bound buttons re-query CanExit only when this is raised, so without it they
                // would keep showing the old enabled state.
                this.exitCommand.RaiseCanExecuteChanged();
            }
        }

        public void Exit()
        {
            AuthorizationController.Instance.Logout(new LogoutEventArgs(false));
        }

        private bool CanExit()
        {
            return CanLogout;
        }

        #endregion
    }
}
