/*
 * Holds the state of the add-administrator or edit-administrator dialog and decides when it may be
 * saved. Login, name, description and the enabled flag live on an account object, while phone,
 * Telegram name and both password entries are kept in fields. Setters that feed validation
 * re-query the Save command, and the string indexer supplies per-field errors that CanExecuteOk
 * also reuses. Check Login asks ScopesModel on a background task whether the login is taken and
 * shows the answer. OK and Cancel raise Completed with true or false, after which GetAdmin and
 * GetAccountInfoDto hand out the entered data.
 */
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.ObjectOperations;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Administrators
{
    public class EditAdminViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// True when built by the parameterless constructor. It forces full password validation in
        /// CanExecuteOk whatever isPasswordChanged holds.
        /// </summary>
        private bool createNewAdmin;
        /// <summary>
        /// Set once either password entry differs from its stored value and never reset. It decides
        /// whether the passwords are validated and whether GetAdmin sends a password.
        /// </summary>
        private bool isPasswordChanged;
        /// <summary>
        /// Backing object for Login, Name, Description and IsEnabled. GetAdmin returns this same
        /// instance.
        /// </summary>
        private readonly AccountDto acc;
        private readonly DelegateCommand saveCommand;
        private readonly DelegateCommand cancelCommand;
        private readonly DelegateCommand checkLoginCommand;
        private readonly bool allowEditLogin;
        private string phoneNumber;
        private string telegramUsername;
        private string password;
        private string confirmPassword;
        private bool isEnabledEnabled;
        private string checkResult;
        private SolidColorBrush checkResultColor;
        private EventHandler<DialogResultEventArgs> completed;
        private readonly DialogHeaderSettings header;
        private readonly DialogFooterSettings footer;

        /// <summary>
        /// In add mode the passwords count as changed from the start, so Save requires a valid,
        /// confirmed password.
        /// </summary>
        public EditAdminViewModel()
            : this(false)
        {
            isPasswordChanged = true;
            acc = new AccountDto() { IsEnabled = true };
        }

        /// <summary>
        /// In edit mode the password box shows a placeholder and the confirmation is empty. Because
        /// isPasswordChanged is false, neither entry is validated or sent unless the user edits
        /// one. Login is assigned through its setter, which works only because the chained
        /// constructor has already created the commands it notifies. Login editing is then turned
        /// off.
        /// </summary>
        public EditAdminViewModel(AccountDto account, AccountAdditionalInfoDto accountAdditionalInfo)
            : this(true)
        {
            acc = account.Clone(false);
            password = "------";
            confirmPassword = "";
            isPasswordChanged = false;
            Login = account.Login;
            Name = account.Name;
            Description = account.Description;
            if (accountAdditionalInfo != null)
            {
                phoneNumber = accountAdditionalInfo.PhoneNumber;
                telegramUsername = accountAdditionalInfo.TelegramUsername;
            }
            IsEnabled = account.IsEnabled;
            allowEditLogin = false;
        }

        /// <summary>
        /// Shared setup that runs before the body of either public constructor, so those bodies can
        /// override acc and allowEditLogin. The header title depends on the mode, and the OK and
        /// Cancel footer buttons are bound to the commands created here.
        /// </summary>
        private EditAdminViewModel(bool editExistingUser)
        {
            checkResultColor = Brushes.Black;
            acc = new AccountDto() { IsEnabled = true };
            saveCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            cancelCommand = new DelegateCommand(ExecuteCancel);
            checkLoginCommand = new DelegateCommand(ExecuteCheckLogin, CanExecuteCheckLogin);
            allowEditLogin = true;
            createNewAdmin = !editExistingUser;
            string headerName = editExistingUser ? Resources.UsersViewModel_EditUserTitle : Resources.UsersViewModel_AddUserTitle;
            header = new DialogHeaderSettings(headerName);
            footer = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(SaveCommand, false), DialogButton.CreateCancelButton(CancelCommand, false) });
        }

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
        }

        public ICommand CheckLoginCommand
        {
            get
            {
                return checkLoginCommand;
            }
        }

        public bool AllowEditLogin
        {
            get
            {
                return allowEditLogin;
            }
        }

        public string Login
        {
            get
            {
                return acc.Login;
            }
            // Clearing the result keeps a check made for an earlier login from showing against the
            // new one. The field is written directly, so CheckResult is raised by hand. Both
            // commands are re-queried because each needs a non-empty login.
            set
            {
                acc.Login = value;
                checkResult = "";

                RaisePropertyChanged("Login");
                RaisePropertyChanged("CheckResult");
                saveCommand.RaiseCanExecuteChanged();
                checkLoginCommand.RaiseCanExecuteChanged();
            }
        }

        public string Description
        {
            get
            {
                return acc.Description;
            }
            set
            {
                acc.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        public string Name
        {
            get
            {
                return acc.Name;
            }
            set
            {
                if (acc.Name == value)
                {
                    return;
                }
                acc.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            set
            {
                phoneNumber = value;
                RaisePropertyChanged("PhoneNumber");
                saveCommand.RaiseCanExecuteChanged();
            }
        }

        public string TelegramUsername
        {
            get
            {
                return telegramUsername;
            }
            set
            {
                // The value is stored trimmed, so " @name " is kept as "@name" and passes the
                // leading "@" check.
                telegramUsername = value.Trim();
                RaisePropertyChanged("TelegramUsername");
                saveCommand.RaiseCanExecuteChanged();
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            // isPasswordChanged is set only on a real difference, so writing back the same text
            // leaves it false. Both names are raised because the error shown for each field
            // depends on the other field matching.
            set
            {
                if (password != value)
                {
                    isPasswordChanged = true;
                }
                password = value;
                RaisePropertyChanged("Password");
                RaisePropertyChanged("ConfirmPassword");
                saveCommand.RaiseCanExecuteChanged();
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            // In edit mode, typing any confirmation marks the passwords changed. After that the
            // placeholder no longer matches, and Save stays disabled until both entries agree.
            set
            {
                if (confirmPassword != value)
                {
                    isPasswordChanged = true;
                }
                confirmPassword = value;
                RaisePropertyChanged("Password");
                RaisePropertyChanged("ConfirmPassword");
                saveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsEnabled
        {
            get
            {
                return acc.IsEnabled;
            }
            set
            {
                acc.IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsEnabledEnabled
        {
            get
            {
                return isEnabledEnabled;
            }
            set
            {
                isEnabledEnabled = value;
                RaisePropertyChanged("");
            }
        }

        public string CheckResult
        {
            get
            {
                return checkResult;
            }
            set
            {
                checkResult = value;
                RaisePropertyChanged("CheckResult");
            }
        }

        public SolidColorBrush CheckResultColor
        {
            get
            {
                return checkResultColor;
            }
            set
            {
                checkResultColor = value;
                RaisePropertyChanged("CheckResultColor");
            }
        }

        #region Commands realisation

        private void ExecuteOk()
        {
            if (completed != null)
            {
                completed(this, new DialogResultEventArgs(true));
            }
        }

        /// <summary>
        /// The phone and Telegram rules apply in both modes. The ternary groups as (createNewAdmin
        /// || isPasswordChanged) ? full check : login-only check, so editing with untouched
        /// passwords needs only a non-empty login and not being busy. Example: while editing,
        /// typing "x" in the confirm box sets the flag, and since "------" differs from "x", Save
        /// is off.
        /// </summary>
        private bool CanExecuteOk()
        {
            if (!string.IsNullOrEmpty(this["PhoneNumber"]))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(telegramUsername) && !TelegramUsername.StartsWith("@"))
            {
                return false;
            }
            return createNewAdmin || isPasswordChanged ? (!string.IsNullOrEmpty(Login) && !string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(this["Password"]) && !string.IsNullOrEmpty(ConfirmPassword) && Password == ConfirmPassword && !IsBusy) : (!string.IsNullOrEmpty(Login) && !IsBusy);
        }

        private void ExecuteCancel()
        {
            if (completed != null)
            {
                completed(this, new DialogResultEventArgs(false));
            }
        }

        /// <summary>
        /// Marks the model busy before starting the request on a task, and RequestCheckLogin clears
        /// the flag in its callback. While busy, both CanExecuteOk and CanExecuteCheckLogin return
        /// false.
        /// </summary>
        private void ExecuteCheckLogin()
        {
            IsBusy = true;
            System.Threading.Tasks.Task.Factory.StartNew(() => RequestCheckLogin());
        }

        private bool CanExecuteCheckLogin()
        {
            return !string.IsNullOrEmpty(Login) && !IsBusy;
        }
        #endregion

        #region Serveces
        private void RequestCheckLogin()
        {
            // A true Result means the login is already in use and is shown in red, and false means
            // it is free and is shown in green. A null response shows an error in black. IsBusy is
            // reset in every case.
            ScopesModel.Instance.RequestCheckLogin(this.Login, (ObjectOperationResponse response) =>
            {
                if (response != null)
                {
                    if (!response.Result)
                    {
                        CheckResultColor = Brushes.Green;
                        CheckResult = Resources.EditUserViewModel_LoginFree;
                    }
                    else
                    {
                        CheckResultColor = Brushes.Red;
                        CheckResult = Resources.EditUserViewModel_LoginUse;
                    }
                }
                else
                {
                    CheckResultColor = Brushes.Black;
                    CheckResult = Resources.EditUserViewModel_LoginError;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Returns an error message for the named property, or an empty string when the property is
        /// valid. CanExecuteOk reuses the Password and PhoneNumber entries. The password checks are
        /// skipped entirely until isPasswordChanged is set.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "Login" && string.IsNullOrEmpty(Login))
                {
                    return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }
                if (columnName == "Password")
                {
                    if (!isPasswordChanged)
                    {
                        return string.Empty;
                    }
                    if (string.IsNullOrEmpty(Password))
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                    if (!PasswordValidator.IsPasswordValid(Password))
                    {
                        return Infrastructure.Client.Properties.Resources.PasswordValidationError;
                    }
                    // A mismatch reuses the empty-field message rather than a separate one.
                    if (Password != ConfirmPassword)
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }
                if (columnName == "ConfirmPassword")
                {
                    if (!isPasswordChanged)
                    {
                        return string.Empty;
                    }
                    if (string.IsNullOrEmpty(ConfirmPassword))
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                    if (Password != ConfirmPassword)
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }
                if (columnName == "PhoneNumber")
                {
                    if (!string.IsNullOrEmpty(PhoneNumber))
                    {
                        // A non-empty number must be exactly 11 characters and contain no comma:
                        // "12345678901" passes and "1234567890" fails. No other character is
                        // checked.
                        if (PhoneNumber.Length != 11 || PhoneNumber.Contains(","))
                        {
                            return Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
                        }
                    }
                }
                if (columnName == "TelegramUsername")
                {
                    if (!string.IsNullOrEmpty(TelegramUsername) && !TelegramUsername.StartsWith("@"))
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_TelegramUsernameField;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Built fresh from the fields on each call, so it reflects the latest edits. The first
        /// constructor argument is always null here.
        /// </summary>
        public AccountAdditionalInfoDto GetAccountInfoDto()
        {
            return new AccountAdditionalInfoDto(null, phoneNumber, telegramUsername);
        }

        /// <summary>
        /// The entered password is sent only when it was changed and is otherwise null, so an
        /// untouched edit never sends the placeholder. The returned object is acc itself, so later
        /// edits through this view model still change it.
        /// </summary>
        public AccountDto GetAdmin()
        {
            acc.Password = isPasswordChanged ? password : null;
            return acc;
        }

        /// <summary>
        /// Explicit accessors over the completed field. ExecuteOk raises it with true and
        /// ExecuteCancel with false, and with no subscriber neither does anything.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed
        {
            add
            {
                completed += value;
            }

            remove
            {
                completed -= value;
            }
        }

        public DialogHeaderSettings HeaderSettings
        {
            get
            {
                return header;
            }
        }

        public DialogFooterSettings FooterSettings
        {
            get
            {
                return footer;
            }
        }
        #endregion
    }
}
