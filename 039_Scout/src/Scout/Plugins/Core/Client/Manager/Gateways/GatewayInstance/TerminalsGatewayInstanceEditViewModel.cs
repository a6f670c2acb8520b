/*
 * Backs a dialog that collects a name, description, login and password for a new terminals gateway
 * instance, and lets the user check whether a login is already taken. Property setters re-query
 * the commands, so OK is enabled only once name, login and password are all non-blank. The login
 * check runs on a background task through TerminalGatewaysModel.Instance, and its callback sets a
 * coloured result message and clears IsBusy. OK and Cancel both end the dialog by raising
 * Completed, with true or false, to whoever subscribed through the IDialog event.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Gateways.Model;
using Scout.Plugins.Core.Client.Manager.Properties;
using System;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public class TerminalsGatewayInstanceEditViewModel : ViewModelBase, IDialog
    {
        #region Fields

        private string _name;
        private string _description;
        private string _login;
        private string _password;
        private string _checkResult;
        /// <summary>
        /// Starts black so the result text has a neutral colour before any check has run.
        /// </summary>
        private SolidColorBrush _checkResultColor = Brushes.Black;
        private DelegateCommand _saveCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _checkLoginCommand;

        /// <summary>
        /// Set on the first OK and never reset, so this instance raises a successful Completed at
        /// most once even if OK is triggered repeatedly.
        /// </summary>
        private bool _isSaved = false;

        private EventHandler<DialogResultEventArgs> _completed;

        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        #endregion

        #region Constructors

        internal TerminalsGatewayInstanceEditViewModel()
        {
            // The commands must exist before the property assignments below, because each setter
            // calls RaiseCanExecuteChanged on them and would throw a NullReferenceException if
            // they were still null.
            InitializeCommands();

            // Empty strings keep the getters non-null and leave OK disabled, since all three
            // required fields start blank.
            Name = string.Empty;
            Description = string.Empty;
            Login = string.Empty;
            Password = string.Empty;

            _headerSettings = new DialogHeaderSettings(Resources.TerminalsGatewayModule_AddInstance);

            // The buttons are bound to the same commands as the properties refresh, so their
            // enabled state follows OkCommand_CanExecute.
            _footerSettings = new DialogFooterSettings(new DialogButton[]
            {
                DialogButton.CreateOkButton(this.SaveCommand, false),
                DialogButton.CreateCancelButton(this.CancelCommand, false),
            });
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
                // Name is one of the three fields OK requires, so OK's availability is re-queried
                // on every change.
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                RaisePropertyChanged(nameof(Login));
                this.SaveCommand.RaiseCanExecuteChanged();
                // Both saving and the login check depend on Login, so both commands are refreshed.
                this.CheckLoginCommand.RaiseCanExecuteChanged();
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(nameof(Password));
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public string CheckResult
        {
            get { return _checkResult; }
            set
            {
                _checkResult = value;
                RaisePropertyChanged(nameof(CheckResult));
            }
        }

        public SolidColorBrush CheckResultColor
        {
            get { return _checkResultColor; }
            set
            {
                _checkResultColor = value;
                RaisePropertyChanged(nameof(CheckResultColor));
            }
        }

        #endregion

        #region Commands

        private void InitializeCommands()
        {
            this.SaveCommand = new DelegateCommand(this.OkCommand_Executed, this.OkCommand_CanExecute);
            this.CancelCommand = new DelegateCommand(this.CancelCommand_Executed);
            this.CheckLoginCommand = new DelegateCommand(this.CheckLoginCommand_Executed, () => CheckLoginCommand_CanExecute());
        }

        public DelegateCommand SaveCommand
        {
            get { return _saveCommand; }
            private set { _saveCommand = value; }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        public DelegateCommand CheckLoginCommand
        {
            get { return _checkLoginCommand; }
            private set { _checkLoginCommand = value; }
        }

        #endregion

        #region IDialog

        public DialogHeaderSettings HeaderSettings
        {
            get { return _headerSettings; }
        }

        public DialogFooterSettings FooterSettings
        {
            get { return _footerSettings; }
        }

        public event EventHandler<DialogResultEventArgs> Completed
        {
            // Handlers are stored in the private _completed delegate so the command handlers can
            // test it for null and invoke it directly.
            add { _completed += value; }
            remove { _completed -= value; }
        }

        #endregion

        #region Event handling

        private void CheckLoginCommand_Executed()
        {
            // Setting busy first makes CheckLoginCommand_CanExecute return false until
            // RequestCheckLoginCallback clears the flag.
            this.IsBusy = true;
            // The request runs on a thread-pool task, and Login is read when that task runs, not
            // when the command fired.
            Task.Factory.StartNew(() => TerminalGatewaysModel.Instance.RequestCheckLogin(this.Login, this.RequestCheckLoginCallback));
        }

        private void OkCommand_Executed()
        {
            if (_isSaved)
            {
                return;
            }
            _isSaved = true;

            if (_completed != null)
            {
                _completed(this, new DialogResultEventArgs(true));
            }
        }

        private bool OkCommand_CanExecute()
        {
            // Whitespace counts as empty, so a Name of "  " keeps OK disabled; Description is
            // optional and not checked.
            return
                !string.IsNullOrWhiteSpace(this.Name) &&
                !string.IsNullOrWhiteSpace(this.Login) &&
                !string.IsNullOrWhiteSpace(Password);
        }

        private bool CheckLoginCommand_CanExecute()
        {
            // IsNullOrEmpty is used here instead of IsNullOrWhiteSpace, so a login of a single
            // space can be checked even though OK would still reject it.
            return !string.IsNullOrEmpty(Login) && !IsBusy;
        }

        private void CancelCommand_Executed()
        {
            // Unlike OK, Cancel has no guard, so each execution raises Completed with false.
            if (_completed != null)
            {
                _completed(this, new DialogResultEventArgs(false));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A true Result means the login is in use and is shown in red; false means it is free and
        /// is shown in green. A null response shows the error message in black. In every case
        /// IsBusy is reset at the end so another check can run.
        /// </summary>
        private void RequestCheckLoginCallback(ObjectOperations.ObjectOperationResponse response)
        {
            if (response != null)
            {
                if (!response.Result)
                {
                    CheckResultColor = System.Windows.Media.Brushes.Green;
                    CheckResult = Resources.GatewayInstance_LoginFree;
                }
                else
                {
                    CheckResultColor = System.Windows.Media.Brushes.Red;
                    CheckResult = Resources.GatewayInstance_LoginUse;
                }

            }
            else
            {
                CheckResultColor = System.Windows.Media.Brushes.Black;
                CheckResult = Resources.GatewayInstance_LoginError;
            }


            this.IsBusy = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the empty-field error for a blank Name, Login or Password, and null for any
        /// other column or a valid value. These rules match OkCommand_CanExecute, so the flagged
        /// fields are exactly the ones keeping OK disabled.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Name))
                {
                    if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrEmpty(Name))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }

                if (columnName == nameof(Login))
                {
                    if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrEmpty(Login))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }

                if (columnName == nameof(Password))
                {
                    if (string.IsNullOrWhiteSpace(Password) || string.IsNullOrEmpty(Password))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }

                return null;
            }
        }

        #endregion
    }
}
