/*
 * Backs a dialog that creates a user account as a copy of an existing one, or from a blank account
 * when no source is given. The constructor wraps the source data in an editor and prefixes its
 * name and login with a clone tag. It also builds the OK, Cancel and login-check commands and
 * creates a position assignment model from scope and position lists supplied by handlers. Bound
 * properties write through to the editor or to local fields, and their setters re-query the OK
 * command, whose availability depends on the indexer's validation messages. OK and Cancel only
 * raise Completed with true or false; the subscriber then pulls SaveAccount, GetAdditionalInfo,
 * GetAccountPositionsAssignment and GetCustomDataToSave. Custom data views are built lazily per
 * type and cached, and only cached views contribute data on save.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.View;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Authorization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using ScopePositionAssignment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace CloneUser
{
    /// <summary>
    /// Представляет модель для клонирования пользователя.
    /// </summary>
    internal sealed class CloneUserViewModel : Scout.Infrastructure.Client.ViewModelBase, IDialog
    {
        #region Поля

        /// <summary>
        /// Модель вида для доступа.
        /// </summary>
        private PositionAssignmentViewModel accessViewModel;
        /// <summary>
        /// Словарь с информацией о пользовательском представлении пользовательских данных.
        /// </summary>
        private readonly Dictionary<Guid, ViewInfo> viewInfoDictionary;
        /// <summary>
        /// Словарь с поставщиками представлений для пользовательских данных.
        /// </summary>
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> customDataViewProviders;
        /// <summary>
        /// Команда "ОК".
        /// </summary>
        private readonly DelegateCommand okCommand;
        /// <summary>
        /// Команда "Отмена".
        /// </summary>
        private readonly DelegateCommand cancelCommand;
        /// <summary>
        /// Команда "Проверить логин".
        /// </summary>
        private readonly DelegateCommand checkLoginCommand;
        /// <summary>
        /// Входное имя пользователя.
        /// </summary>
        private string login;
        /// <summary>
        /// Идентификатор учетной записи.
        /// </summary>
        private readonly int accountId;
        /// <summary>
        /// Событие о завершении диалога.
        /// </summary>
        private EventHandler<DialogResultEventArgs> completedEvent;
        /// <summary>
        /// Настройки заголовка диалога.
        /// </summary>
        private readonly DialogHeaderSettings headerSettings;
        /// <summary>
        /// Настройки нижней части диалога.
        /// </summary>
        private readonly DialogFooterSettings footerSettings;
        /// <summary>
        /// Данные учетной записи.
        /// </summary>
        private readonly AccountExtraDataDtoEditor account;
        /// <summary>
        /// Блокирующее описание.
        /// </summary>
        private string blockingDescription;
        /// <summary>
        /// Номер телефона.
        /// </summary>
        private string phoneNumber;
        /// <summary>
        /// Результат проверки логина.
        /// </summary>
        private string checkResult;
        /// <summary>
        /// Цвет для статуса логина.
        /// </summary>
        private SolidColorBrush checkResultColor;
        /// <summary>
        /// Пароль для входа в систему.
        /// </summary>
        private string password;
        /// <summary>
        /// Подтвержденный пароль для входа в систему.
        /// </summary>
        private string confirmedPassword;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса CloneUserViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CloneUserViewModel(Func<ScopeDto[]> getScopesHandler, Func<PositionDto[]> getPositionsHandler, int[] scopes, AccountExtraDataDto account, int id, int? companyId = null)
        {
            // Black is the neutral colour before any login check, and it is reused when the check
            // returns no response.
            this.checkResultColor = Brushes.Black;
            // The commands must exist before the footer is built, because the OK and Cancel dialog
            // buttons hold references to these instances.
            this.okCommand = new DelegateCommand(this.OkCommand_Execute, this.OkCommand_CanExecute);
            this.cancelCommand = new DelegateCommand(this.CancelCommand_Execute);
            this.checkLoginCommand = new DelegateCommand(this.CheckLoginCommand_Execute, this.CheckLoginCommand_CanExecute);

            // The host reads these settings through HeaderSettings and FooterSettings, so the
            // buttons it shows are bound to the same commands that the setters refresh.
            string title = Resources.CloneUserView_Title;
            DialogButton[] buttons = new DialogButton[] { DialogButton.CreateOkButton(this.okCommand), DialogButton.CreateCancelButton(this.cancelCommand) };
            this.headerSettings = new DialogHeaderSettings(title);
            this.footerSettings = new DialogFooterSettings(buttons);

            // This id is later compared with the editor's AccountId. If the two are equal,
            // CanChangeSecurity is false and the assignment model is told that security cannot be
            // changed.
            this.accountId = id;
            // With no source account, a blank editor with id 0 is created and enabled. Name and
            // Login are left unset, so Login stays null and both OK and the login check remain
            // disabled until the user types a login.
            if (account == null)
            {
                this.account = new AccountExtraDataDto(0).ToEditor();
                this.account.IsEnabled = true;

                // The company id is applied only to a blank account; a cloned account keeps
                // whatever company its editor already carries.
                if (companyId != null)
                {
                    this.account.CompanyId = companyId.Value;
                }
            }
            else
            {
                this.account = account.ToEditor();

                // Name and Login go through the property setters, so the clone tag is prepended,
                // the login is trimmed into the editor and any earlier check result is cleared.
                // For example, a source login "user01" becomes the tag followed by "user01".
                this.Name = Resources.CloneUserViewModel_CloneTag + this.account.Name;
                this.Login = Resources.CloneUserViewModel_CloneTag + this.account.Login;
            }

            // Both dictionaries must exist before GetCustomDataViewProviders runs, because that
            // method adds to customDataViewProviders.
            this.viewInfoDictionary = new Dictionary<Guid, ViewInfo>();
            this.customDataViewProviders = new Dictionary<Guid, IEditCustomDataViewProvider>();

            // The providers are collected once here, so the set of custom data types offered by
            // the dialog is fixed for its lifetime.
            this.GetCustomDataViewProviders();

            // The blocking description and phone number are copied into local fields. Later edits
            // stay in those fields and leave the dialog only through GetAdditionalInfo, not
            // through the editor.
            this.blockingDescription = this.account.BlockingDescription;
            this.phoneNumber = this.account.PhoneNumber;

            // A null handler and a handler that returns null are both turned into an empty array,
            // so the assignment model never receives a null list.
            var scopesDto = getScopesHandler == null ? new ScopeDto[0] : (getScopesHandler() ?? new ScopeDto[0]);
            var positionsDto = getPositionsHandler == null ? new PositionDto[0] : (getPositionsHandler() ?? new PositionDto[0]);

            // The assignment model gets the company id (0 when the editor has none) and the same
            // flag that CanChangeSecurity computes. Its last argument is a callback; whenever the
            // model invokes it, the callback posts to the UI thread, clears IsBusy and re-queries
            // all three commands, whose CanExecute methods read IsBusy.
            this.AccessViewModel = new PositionAssignmentViewModel(scopesDto, positionsDto, scopes, this.account.CompanyId ?? 0, this.account.AccountId != this.accountId, () => ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                this.IsBusy = false;

                this.okCommand.RaiseCanExecuteChanged();
                this.cancelCommand.RaiseCanExecuteChanged();
                this.checkLoginCommand.RaiseCanExecuteChanged();
            }));
        }

        #endregion

        #region Свойства 

        /// <summary>
        /// Получает или задает входное имя пользователя.
        /// </summary>
        public string Login
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.login;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The untrimmed text stays in the field for display, while the editor gets the
                // trimmed text; typing " ab " shows " ab " but stores "ab". The check result is
                // cleared because it described the previous login.
                this.login = value;
                this.checkResult = "";

                // A null login is not copied, so the editor keeps its previous login until a
                // non-null value arrives.
                if (value != null)
                {
                    this.account.Login = value.Trim();
                }

                this.RaisePropertyChanged(() => this.Login);
                this.RaisePropertyChanged(() => this.CheckResult);
                // Both commands require a non-empty Login, so both must be re-queried after every
                // change.
                this.okCommand.RaiseCanExecuteChanged();
                this.checkLoginCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Получает или задает описание учетной записи.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.account.Description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.account.Description = value;

                this.RaisePropertyChanged(() => this.Description);
            }
        }

        /// <summary>
        /// Получает или задает имя пользователя.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.account.Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning an equal value returns early, so no change notification is raised.
                if (this.account.Name == value)
                {
                    return;
                }

                this.account.Name = value;

                this.RaisePropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// Получает или задает значение, указывающее, что учетная запись активна.
        /// </summary>
        public bool IsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An unset flag reads as false, which makes IsBlockingDescriptionVisible true for
                // accounts whose enabled state is null.
                return this.account.IsEnabled ?? false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.account.IsEnabled = value;

                this.RaisePropertyChanged(() => this.IsEnabled);
                // IsBlockingDescriptionVisible is derived from IsEnabled and has no setter of its
                // own, so its notification has to be raised here.
                this.RaisePropertyChanged(() => this.IsBlockingDescriptionVisible);
            }
        }

        /// <summary>
        /// Получает значение, позволяющее показать описание блокировки.
        /// </summary>
        public bool IsBlockingDescriptionVisible => !this.IsEnabled;

        /// <summary>
        /// Получает или задает блокирующее описание.
        /// </summary>
        public string BlockingDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.blockingDescription;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The blocking description takes part in no validation, so OK is not re-queried
                // after it changes.
                this.blockingDescription = value;

                this.RaisePropertyChanged(() => this.BlockingDescription);
            }
        }

        /// <summary>
        /// Получает или задает номер телефона пользователя.
        /// </summary>
        public string PhoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.phoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.phoneNumber = value;

                this.RaisePropertyChanged(() => this.PhoneNumber);
                // OK is re-queried because OkCommand_CanExecute requires the PhoneNumber
                // validation message to be empty.
                this.okCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Получает или задает имя пользователя Telegram.
        /// </summary>
        public string TelegramUsername
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.account.TelegramUsername;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is trimmed before it is stored: " @name " becomes "@name". Both the
                // "@" rule in OkCommand_CanExecute and the indexer therefore see the trimmed text.
                this.account.TelegramUsername = value.Trim();

                this.RaisePropertyChanged(() => this.TelegramUsername);
                this.okCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Получает значение, указывающее, открыта ли учетная запись администратором.
        /// </summary>
        public bool CanChangeSecurity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is true when the editor's AccountId differs from the id passed to the
                // constructor.
                return this.account.AccountId != this.accountId;
            }
        }

        /// <summary>
        /// Получает или задает результат проверки логина.
        /// </summary>
        public string CheckResult
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.checkResult;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The check handler sets this value, while the Login setter clears the field
                // directly and raises the notification itself.
                this.checkResult = value;

                this.RaisePropertyChanged(() => this.CheckResult);
            }
        }

        /// <summary>
        /// Получает или задает цвет для статуса логина.
        /// </summary>
        public SolidColorBrush CheckResultColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.checkResultColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.checkResultColor = value;

                this.RaisePropertyChanged(() => this.CheckResultColor);
            }
        }

        /// <summary>
        /// Получает или задает пароль для входа в систему.
        /// </summary>
        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.password;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raising ConfirmPassword as well refreshes its mismatch message, because the
                // indexer compares both fields for either property.
                this.password = value;

                this.RaisePropertyChanged(() => this.Password);
                this.RaisePropertyChanged(() => this.ConfirmPassword);
                this.okCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Получает или задает подтвержденный пароль для входа в систему.
        /// </summary>
        public string ConfirmPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.confirmedPassword;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This mirrors the Password setter: both messages and OK depend on whether the two
                // values match.
                this.confirmedPassword = value;

                this.RaisePropertyChanged(() => this.Password);
                this.RaisePropertyChanged(() => this.ConfirmPassword);
                this.okCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Получает или задает значение, указывающее принадлежность учетной записи к шаблону.
        /// </summary>
        public bool IsTepmlateAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // AccountType.Template marks a template account; clearing the flag sets User,
                // overwriting any other original type.
                return this.account.UserType == (int)AccountType.Template;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.account.UserType = value ? (int)AccountType.Template : (int)AccountType.User;

                this.RaisePropertyChanged(() => this.IsTepmlateAccount);
            }
        }

        /// <summary>
        /// Получает или задает значение, указывающее включен ли расширенный режим работы с учетной записью.
        /// </summary>
        public bool IsExtendedFunctionalityModeEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An unset flag reads as false; the setter raises no notification and does not
                // re-query any command.
                return this.account.IsExtendedFunctionalityModeEnabled ?? false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.account.IsExtendedFunctionalityModeEnabled = value;
            }
        }

        /// <summary>
        /// Получает или задает модель предоставления доступа.
        /// </summary>
        public PositionAssignmentViewModel AccessViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.accessViewModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Only the constructor assigns this, and the change notification lets the view
                // bind to the nested model.
                this.accessViewModel = value;

                this.RaisePropertyChanged(() => this.AccessViewModel);
            }
        }

        /// <summary>
        /// Получает команду "ОК".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateCommand GetSaveCommand()
        {
            // Both getters return the same instances that the footer buttons use, so executing
            // them through either path has the same effect.
            return this.okCommand;
        }
        /// <summary>
        /// Получает команду "Отмена".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateCommand GetCancelCommand()
        {
            return this.cancelCommand;
        }

        /// <summary>
        /// Получает команду "Проверить логин".
        /// </summary>
        public DelegateCommand CheckLoginCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.checkLoginCommand;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Выполняет действия при выполнении команды "Отмена".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelCommand_Execute()
        {
            // Cancel reports false. The null-conditional call means nothing happens when no one
            // has subscribed.
            this.completedEvent?.Invoke(this, new DialogResultEventArgs(false));
        }

        /// <summary>
        /// Возвращает значение, указывающее, можно ли выполнить команду "ОК".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool OkCommand_CanExecute()
        {
            // A non-empty Telegram name without a leading "@" blocks OK, while an empty one is
            // allowed; "name" fails and "@name" passes.
            if (!string.IsNullOrEmpty(this.TelegramUsername) && !this.TelegramUsername.StartsWith("@")) { return false; }

            // The password condition goes through the indexer, which also applies the password
            // policy and the match with the confirmation. The phone condition is met either when
            // the phone is empty or when it has a valid format.
            return
                !string.IsNullOrEmpty(this.Login) &&
                !string.IsNullOrEmpty(this.Password) && 
                string.IsNullOrEmpty(this[nameof(this.Password)])   &&
                !string.IsNullOrEmpty(this.ConfirmPassword) &&
                this.Password == this.ConfirmPassword &&
                !this.IsBusy &&
                string.IsNullOrEmpty(this[nameof(this.PhoneNumber)]);
        }
        /// <summary>
        /// Выполняет действия при выполнении команды "ОК".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OkCommand_Execute()
        {
            // Обновление лоигина для корректного создания пользовательских представлений.
            this.account.Login = this.login.Trim();

            // This only signals success; the subscriber performs the save by calling SaveAccount
            // and the other getters.
            this.completedEvent?.Invoke(this, new DialogResultEventArgs(true));
        }

        /// <summary>
        /// Возвращает значение, указывающее, требуется выполнить команду "Проверить логин".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLoginCommand_CanExecute()
        {
            // The check needs a non-empty login and must not run while another busy operation is
            // in progress.
            return
                !string.IsNullOrEmpty(this.Login) &&
                !this.IsBusy;
        }
        /// <summary>
        /// Выполняет действия при выполнении команды "Проверить логин".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckLoginCommand_Execute()
        {
            // IsBusy is set before the request is queued, so the busy state is in place before the
            // request runs; the request itself runs on a thread-pool thread through StartNew.
            this.IsBusy = true;

            Task.Factory.StartNew(this.ExecuteCheckLoginHandler);
        }

        /// <summary>
        /// Возвращает права доступа моделей представлений.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountPositionsAssignment GetAccountPositionsAssignment()
        {
            // Returns null when no assignment model has been set.
            return this.accessViewModel?.GetCheckedAssignment();
        }

        /// <summary>
        /// Возвращает данные учетной записи.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountExtraDataDto SaveAccount()
        {
            // The password reaches the editor only here, right before Save, so the editor holds no
            // password while the dialog is open.
            this.account.Password = this.password;

            return this.account.Save();
        }

        /// <summary>
        /// Возвращает данные дополнительной информации учетной записи.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountAdditionalInfoDto GetAdditionalInfo()
        {
            // Combines the two local fields with the editor's trimmed Telegram name.
            return new AccountAdditionalInfoDto(this.blockingDescription, this.phoneNumber, this.TelegramUsername);
        }

        #endregion

        /// <summary>
        /// Проверяет данные объекта.
        /// </summary>
        /// <param name="propertyName">Имя свойства объекта. Оставьте это свойство пустым, чтобы проверить весь объект.</param>
        /// <returns>Сообщения об ошибках для функций проверки.</returns>
        public override string this[string propertyName]
        {
            // For each property the first failing rule's message is returned, and an empty string
            // means valid. Names that are not checked here, including null, always yield an empty
            // string.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The login is validated against the IsValidLogn pattern, and an empty or null
                // login also fails.
                if (propertyName == nameof(Login) && !IsValidLogn(Login))
                {
                    return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_NotValidLogin;
                }

                // The rules are checked in order: empty, then the PasswordValidator policy, then
                // mismatch with the confirmation. A short but matching password therefore reports
                // the policy message.
                if (propertyName == nameof(Password))
                {
                    if (string.IsNullOrEmpty(Password))
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    if (!PasswordValidator.IsPasswordValid(Password))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.PasswordValidationError;
                    }

                    if (Password != ConfirmPassword)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_PasswordField;
                    }
                }

                // The confirmation is checked only for emptiness and mismatch; the policy applies
                // to Password alone.
                if (propertyName == nameof(ConfirmPassword))
                {
                    if (string.IsNullOrEmpty(ConfirmPassword))
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    if (Password != ConfirmPassword)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_PasswordField;
                    }
                }

                // The phone is optional. A non-empty value must be exactly 11 characters with no
                // spaces: "12345678901" passes, "+12345678901" (12 characters) fails and "1234
                // 567890" fails; other characters are not examined.
                if (propertyName == nameof(PhoneNumber))
                {
                    if (!string.IsNullOrEmpty(PhoneNumber))
                    {
                        if ((PhoneNumber.Length != 11) || (PhoneNumber.Contains(" ")))
                        {
                            return Scout.Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
                        }
                    }
                }

                // The Telegram name is optional, but when present it must start with "@", which is
                // the same rule OkCommand_CanExecute applies directly.
                if (propertyName == nameof(TelegramUsername))
                {
                    if (!string.IsNullOrEmpty(TelegramUsername))
                    {
                        if(!TelegramUsername.StartsWith("@"))
                        {
                            return Scout.Infrastructure.Client.Properties.Resources.Validation_TelegramUsernameField;
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Null or empty logins are rejected before the regular expression runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidLogn(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                return false;
            }

            // The lookaheads require a total length of 2 to 30 and at least one Latin letter; the
            // rest allows word characters, dots, hyphens and an "@" after a non-empty run.
            // "user.01" and "ab@cd" match, "a" is too short, and "12345" has no Latin letter.
            return Regex.IsMatch(login, @"^(?=.{2,30}$)(?=.*[a-zA-Z])[a-zA-Z\w.-]+([\w.-]+@?)+$");
        }

        #region Диалоговое окно

        /// <summary>
        /// Событие, возникающее по завершении действий в диалоговом окне.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed
        {
            // Handlers are kept in completedEvent, which the OK and Cancel commands invoke.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.completedEvent += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.completedEvent -= value;
            }
        }
        /// <summary>
        /// Получает настройки заголовка.
        /// </summary>
        public DialogHeaderSettings HeaderSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.headerSettings;
            }
        }
        /// <summary>
        /// Получает настройки нижней части.
        /// </summary>
        public DialogFooterSettings FooterSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.footerSettings;
            }
        }

        #region Пользовательские данные

        /// <summary>
        /// Функция возвращает имена представлений, содержащих информацию о доступных пользовательских данных.
        /// </summary>
        /// <returns>
        /// Массив названий и типов доступных пользовательских данных.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<Guid, string>[] GetCustomDataViewTitles()
        {
            // If the provider dictionary is absent, an empty array is returned instead of null.
            var dictionary = this.customDataViewProviders;
            if (dictionary == null)
            {
                return new Tuple<Guid, string>[0];
            }

            var result = new List<Tuple<Guid, string>>(dictionary.Count);

            // A snapshot of the pairs is iterated, so the result reflects the dictionary at the
            // moment of the call.
            var viewProviderPairs = dictionary.ToArray();
            for (var index = 0; index < viewProviderPairs.Length; index++)
            {
                var viewProvider = viewProviderPairs[index].Value;
                if (viewProvider == null)
                {
                    continue;
                }

                // Each title is paired with its custom data type, and that type is the key a
                // caller passes to GetCustomDataViewAsync.
                result.Add(new Tuple<Guid, string>(viewProviderPairs[index].Key, viewProvider.GetTitle()));
            }

            return result.ToArray();
        }
        /// <summary>
        /// Метод получает поставщиков представлений для пользовательских данных
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCustomDataViewProviders()
        {
            if (this.account != null)
            {
                // Only edit-view providers registered for the account domain object are taken;
                // null entries are skipped.
                var customDataViewProviders =
                    CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Account);

                for (var index = 0; index < customDataViewProviders.Length; index++)
                {
                    var viewProvider = customDataViewProviders[index];
                    if (viewProvider == null)
                    {
                        continue;
                    }

                    var customDataType = viewProvider.GetCustomDataType();
                    // Each provider is keyed by its own data type. A second provider reporting the
                    // same type makes Add throw, and the exception propagates out of the
                    // constructor.
                    this.customDataViewProviders.Add(customDataType, viewProvider);
                }
            }
        }

        /// <summary>
        /// Функция возвращает пользовательское представление, содержащее информацию определенного типа.
        /// </summary>
        /// <param name="customDataType">Тип пользовательских данных</param>
        /// <returns>Пользовательское представление, содержащее информацию определенного типа.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FrameworkElement> GetCustomDataViewAsync(Guid customDataType)
        {
            // An unknown type or a null provider yields a null view rather than an exception.
            if (!this.customDataViewProviders.TryGetValue(customDataType, out IEditCustomDataViewProvider viewProvider) || 
                viewProvider == null)
            {
                return null;
            }

            // The view is built only on the first request for a type; later requests return the
            // cached view, so edits made in it are kept.
            if (!this.viewInfoDictionary.TryGetValue(customDataType, out var viewInfo) ||
                viewInfo == null)
            {
                try
                {
                    // IsBusy covers the load. The finally block clears it even on failure, in
                    // which case nothing is cached and the next request tries again.
                    this.IsBusy = true;

                    var result = await this.GetCustomDataResponse(viewProvider);

                    viewInfo = viewProvider.GetViewToEdit(result);

                    // The key is the provider's own type, which is the same key it was registered
                    // under, so the cache and the provider dictionary line up for
                    // GetCustomDataToSave.
                    this.viewInfoDictionary.Add(viewProvider.GetCustomDataType(), viewInfo);

                    if (viewInfo?.ViewModel != null)
                    {
                        // Subscribing lets a validity change in the nested editor re-query the OK
                        // command.
                        viewInfo.ViewModel.PropertyChanged += this.ViewModelEditCustomPropertyChanged;
                    }
                }
                finally
                {
                    this.IsBusy = false;
                }
            }

            // When the provider returned no view info, null is returned.
            return viewInfo?.View;
        }
        /// <summary>
        /// Функция возвращает ответ, содержащий информацию о пользовательских данных
        /// </summary>
        /// <param name="viewProvider">Поставщик представления для пользовательских данных</param>
        /// <returns>Ответ, содержащий информацию о пользовательских данных</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<CustomDataResponse> GetCustomDataResponse(IShowCustomDataViewProvider viewProvider)
        {
            // The request is keyed by the editor's AccountId, so it loads the custom data of
            // whatever account id the editor carries.
            var request = new CustomDataRequest
            {
                CustomDataType = viewProvider.GetCustomDataType(),
                DomainObjectType = CoreDomainObject.Account,
                DomainObjectId = this.account.AccountId
            };
            var result = await CustomDataModel.Instance.GetCustomData(request);
            // A null response is passed through, so GetViewToEdit receives null.
            if (result == null)
            {
                return null;
            }

            // A NotFound error is replaced by a response holding the provider's default data, so
            // the editor opens with defaults. Any other error code is returned unchanged.
            if (result.ErrorCode != null &&
                result.ErrorCode == CustomDataErrorCode.NotFound)
            {
                return new CustomDataResponse
                {
                    CustomData = new CustomData
                    {
                        CustomDataType = viewProvider.GetCustomDataType(),
                        DomainObjectId = this.account.AccountId,
                        DomainObjectType = CoreDomainObject.Account,
                        Data = viewProvider.GetDefaultCustomData()
                    }
                };
            }

            return result;
        }
        /// <summary>
        /// Обрабатывает событие для свойств пользовательских данных
        /// </summary>
        /// <param name="sender">Объект, вызывавший событие</param>
        /// <param name="e">Параметры события</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewModelEditCustomPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the "IsValid" property triggers a re-query; other property changes in the
            // nested editors are ignored.
            if (e.PropertyName == "IsValid")
            {
                okCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Возвращает пользовательские данные
        /// </summary>
        /// <returns>Набор пользовательских данных</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomData[] GetCustomDataToSave()
        {
            // If the provider dictionary is absent, an empty array is returned.
            if (this.customDataViewProviders == null)
            {
                return new CustomData[0];
            }

            // Only views already opened through GetCustomDataViewAsync are in the cache, so custom
            // data types the user never opened contribute nothing.
            var customData = new List<CustomData>(this.viewInfoDictionary.Count);

            var viewInfos = this.viewInfoDictionary.ToArray();
            for (var index = 0; index < viewInfos.Length; ++index)
            {
                try
                {
                    var viewInfo = viewInfos[index];

                    // Cached entries without a matching provider are skipped.
                    if (!this.customDataViewProviders.TryGetValue(viewInfo.Key, out var customDataViewProvider) ||
                        customDataViewProvider == null)
                    {
                        continue;
                    }

                    // The provider extracts the data from the cached view model, and a null result
                    // means nothing is saved for that type.
                    var data = customDataViewProvider.GetCustomData(viewInfo.Value.ViewModel);
                    if (data == null)
                    {
                        continue;
                    }

                    customData.Add(new CustomData
                    {
                        CustomDataType = customDataViewProvider.GetCustomDataType(),
                        DomainObjectType = CoreDomainObject.Account,
                        DomainObjectId = this.account.AccountId,
                        Data = data
                    });
                }
                catch (Exception e)
                {
                    // A failure for one type is logged and the loop continues, so the remaining
                    // types are still collected.
                    LogManager.ExceptionLog.Error(e);
                }
            }

            return customData.ToArray();
        }

        #endregion

        /// <summary>
        /// Выполняет действия при выполнении команды "Проверить логин".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteCheckLoginHandler()
        {
            // This runs on the pool thread started by CheckLoginCommand_Execute, and the outcome
            // arrives in CheckLoginResultHandler.
            ScopesModel.Instance.RequestCheckLogin(this.Login, this.CheckLoginResultHandler);
        }
        /// <summary>
        /// Обрабатывает результат проверки на наличие свободного логина.
        /// </summary>
        /// <param name="result">Результат операции.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckLoginResultHandler(ObjectOperationResponse result)
        {
            // The outcome maps to three states. A response with Result false means the login is
            // free and is shown in green. Result true means the login is taken and is shown in
            // red. A null response is reported as an error in black.
            if (result != null)
            {
                if (!result.Result)
                {
                    this.CheckResultColor = Brushes.Green;
                    this.CheckResult = Resources.CloneUserViewModel_LoginFree;
                }
                else
                {
                    this.CheckResultColor = Brushes.Red;
                    this.CheckResult = Resources.CloneUserViewModel_LoginUse;
                }
            }
            else
            {
                this.CheckResultColor = Brushes.Black;
                this.CheckResult = Resources.CloneUserViewModel_LoginError;
            }

            // Busy is cleared after every outcome, including the error case.
            this.IsBusy = false;
        }

        #endregion
    }
}
