/*
 * Backs a dialog for entering a new gateway instance's name, description, login and password.
 * Field setters notify bindings and re-query the Save and Check login commands, so OK becomes
 * enabled only once Name, Login and Password are all non-blank. Check login asks P2GatewaysModel
 * whether the login is taken and reports the outcome as text plus a colour. The dialog closes
 * through the Completed event: OK raises it with true at most once, and Cancel raises it with
 * false.
 */
using Scout.Plugins.Core.Client.Manager.Properties;
using System;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.ObjectOperations;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    public class P2GatewayInstanceEditViewModel : ViewModelBase, IDialog
    {
        internal P2GatewayInstanceEditViewModel()
        {
            // InitCommands must run first: the Name, Login and Password setters below call
            // SaveCommand.RaiseCanExecuteChanged, and the footer buttons take SaveCommand and
            // CancelCommand, so either would hit a null command otherwise.
            InitCommands();
            Name = string.Empty;
            Description = string.Empty;
            Login = string.Empty;
            Password = string.Empty;
            headerSettings = new DialogHeaderSettings(Resources.TerminalsGatewayModule_AddInstance);
            footerSettings = new DialogFooterSettings(CreateFooterButtons());
        }

        DialogButton[] CreateFooterButtons()
        {
            return new[]
            {
                DialogButton.CreateOkButton(SaveCommand, false),
                DialogButton.CreateCancelButton(CancelCommand, false),
            };
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
                // Name feeds CanSave, so OK must re-evaluate on every edit.
                SaveCommand.RaiseCanExecuteChanged();
            }
        }
        string name;

        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }
        string description;

        public string Login
        {
            get => login;
            set
            {
                login = value;
                RaisePropertyChanged(nameof(Login));
                SaveCommand.RaiseCanExecuteChanged();
                // Login also gates CanCheckLogin, hence the second notification.
                CheckLoginCommand.RaiseCanExecuteChanged();
            }
        }
        string login;

        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(nameof(Password));
                SaveCommand.RaiseCanExecuteChanged();
            }
        }
        string password;

        public bool IsOptionsVisible => false;


        public string CheckResult
        {
            get => checkResult;
            set
            {
                checkResult = value;
                RaisePropertyChanged(nameof(CheckResult));
            }
        }
        string checkResult;

        public SolidColorBrush CheckResultColor
        {
            get => checkResultColor;
            set
            {
                checkResultColor = value;
                RaisePropertyChanged(nameof(CheckResultColor));
            }
        }
        SolidColorBrush checkResultColor = Brushes.Black;



        void InitCommands()
        {
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            CheckLoginCommand = new DelegateCommand(CheckLogin, CanCheckLogin);
        }

        public DelegateCommand SaveCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand CheckLoginCommand { get; private set; }

        void Cancel()
        {
            // Copying the event to a local first means an unsubscribe between the null check and
            // the call cannot cause a null dereference.
            var handler = Completed;
            if (handler != null)
            {
                handler.Invoke(this, new DialogResultEventArgs(false));
            }
        }

        /// <summary>
        /// Latch that makes Save report success only once per instance; it is never cleared, so
        /// further OK clicks are ignored.
        /// </summary>
        bool savePressed = false;

        bool CanSave()
        {
            // Name, Login and Password must each be non-null and contain a non-whitespace
            // character, while Description is optional. Example: Name "gw1", Login "op", Password
            // "" gives false, so OK stays disabled.
            return !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrEmpty(Name)
                && !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrEmpty(Login)
                && !string.IsNullOrWhiteSpace(Password) && !string.IsNullOrEmpty(Password);
        }

        void Save()
        {
            if (savePressed)
                return;

            savePressed = true;

            var handler = Completed;
            if (handler != null)
            {
                handler.Invoke(this, new DialogResultEventArgs(true));
            }
        }

        bool CanCheckLogin()
        {
            // Only needs a non-empty login (whitespace passes) and no check already running.
            return !string.IsNullOrEmpty(Login) && !IsBusy;
        }

        async void CheckLogin()
        {
            // IsBusy is set before the await and cleared in finally, so it resets even if the call
            // throws.
            IsBusy = true;
            try
            {
                ObjectOperationResponse response = await P2GatewaysModel.Instance.CheckeLogin(Login);
                // A null response is shown as an error in black; Result false means the login is
                // free (green), and true means it is already in use (red).
                if (response == null)
                {
                    CheckResultColor = Brushes.Black;
                    CheckResult = Resources.GatewayInstance_LoginError;
                }
                else if (!response.Result)
                {
                    CheckResultColor = Brushes.Green;
                    CheckResult = Resources.GatewayInstance_LoginFree;
                }
                else
                {
                    CheckResultColor = Brushes.Red;
                    CheckResult = Resources.GatewayInstance_LoginUse;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Per-property validation text matching CanSave: Name, Login and Password yield the
        /// empty-field error when null, empty or whitespace, and any other column, including
        /// Description, yields null for valid. Example: Login "  " returns the error, and Login
        /// "op" returns null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Name))
                {
                    if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrEmpty(Name))
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }

                if (columnName == nameof(Login))
                {
                    if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrEmpty(Login))
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }

                if (columnName == nameof(Password))
                {
                    if (string.IsNullOrWhiteSpace(Password) || string.IsNullOrEmpty(Password))
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }

                return null;
            }
        }

        /// <summary>
        /// Raised with false by Cancel and with true by the first Save.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        readonly DialogHeaderSettings headerSettings;
        public DialogHeaderSettings HeaderSettings => headerSettings;

        readonly DialogFooterSettings footerSettings;

        public DialogFooterSettings FooterSettings => footerSettings;
    }
}
