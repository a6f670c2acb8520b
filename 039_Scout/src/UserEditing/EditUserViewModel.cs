/*
 * Edits or creates one user account in a dialog. It wraps the account DTO in an editor and
 * validates the login, the password pair, the phone number and any custom-data views that have
 * been opened. The constructor builds the editor, the table of custom-data providers, the save,
 * cancel, login-check and position-creation commands, and a PositionAssignmentViewModel. That
 * assignment model is rebuilt after the scope-assignment request for a position created here calls
 * back. Saving runs the saving custom-data providers and then raises Completed with true, while
 * Cancel cancels a running save and raises Completed with false. The dialog owner reads the
 * results through SaveAccount, GetAccountPositionsAssignment, GetCustomDataList and GetPositions.
 */
#region Usings

#region .NET

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

#endregion .NET

#region Scout.Infrastructure

using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.View;

#endregion Scout.Infrastructure

#region Scout.Domain

using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Scopes;
using PositionEditing;
using ScopePositionAssignment;

#endregion Scout.Domain

#endregion Usings

namespace UserEditing
{
    /// <summary>
    /// Представление и управление сотрудником.
    /// </summary>
    internal sealed class EditUserViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Все привязки сотрудника к зонам ответственности.
        /// </summary>
        private PositionAssignmentViewModel _accessViewModel;

        /// <summary>
        /// Набор визуальных представлений редактирования дополнительный данных.
        /// Ключом является тип дополнительных данных.
        /// </summary>
        private readonly Dictionary<Guid, ViewInfo> _customDataViews;

        /// <summary>
        /// Набор провайдеров отображения и редактирования дополнительных данных.
        /// Ключом является тип дополнительных данных.
        /// </summary>
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> _customDataViewProviders;

        /// <summary>
        /// Идентификатор аккаунта, соотвествующего авторизованному сотруднику. 
        /// </summary>
        private readonly int _authorizedAccountId;

        /// <summary>
        /// Создается ли новый аккаунт.
        /// </summary>
        private readonly bool _isNewAccount;

        /// <summary>
        /// Редактируемый аккаунт.
        /// </summary>
        private readonly AccountExtraDataDtoEditor _account;

        /// <summary>
        /// Сведения о роли и компании, к которой привязан авторизованный сотрудник.
        /// </summary>
        private readonly IScopeInfo _authorizedScopeInfo;

        /// <summary>
        /// Был ли изменен пароль.
        /// </summary>
        private bool _passwordMustBeReentered;

        /// <summary>
        /// Исходный логин.
        /// </summary>
        private readonly string _oldLogin;

        /// <summary>
        /// Опрделяет, что текущий пользователь имеет администраторские привелигии 
        /// </summary>
        private readonly bool _isCurrentUserAdmin;

        /// <summary>
        /// Был ли изменен логин.
        /// </summary>
        private bool _isChangedLogin;

        /// <summary>
        /// Набор проектов.
        /// </summary>
        private readonly ScopeDto[] _projects;

        /// <summary>
        /// Набор должностей.
        /// </summary>
        private readonly PositionDto[] _positions;

        /// <summary>
        /// Набор Идентификатов аккаунтов, которым назначена должность.
        /// </summary>
        private readonly int[] _assignedAccounts;

        /// <summary>
        /// Источник уведомлений о отмене асинхронных операций.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Должности, созданные в этом представлении.
        /// </summary>
        private readonly List<PositionDto> _createdPositions;

        /// <summary>
        /// Вводимый логин.
        /// </summary>
        private string _login;

        #region IenumerablePosition

        /// <summary>
        /// Возвращает созданные должности.
        /// </summary>
        public List<PositionDto> GetPositions()
        {
            // Returns the list field itself, not a copy, so the caller sees positions added later
            // and shares the list this view model keeps.
            return _createdPositions;
        }

        #endregion IenumerablePosition

        #region public Login Property

        /// <summary>
        /// Получает или задает логин.
        /// </summary>
        public string Login
        {
            get { return _login; }
            set
            {
                // The raw text is kept for display and validation even when it is invalid. Only a
                // valid value reaches the account editor, and it is trimmed first, so an invalid
                // entry leaves the last accepted login in _account.Login.
                _login = value;
                // The previous check result no longer applies to the new text. The field is
                // cleared directly and CheckResult is raised below, so no stale message stays
                // visible. The colour is left as it was.
                _checkResult = string.Empty;
                if (IsValidLogin(value))
                {
                    _account.Login = value.Trim();
                    // The comparison uses the trimmed value. For an existing account, changing
                    // "abc" to " abc " is not a login change, while "abd" is one and makes
                    // PasswordMustBeReentered true until a password field is edited.
                    _isChangedLogin = _oldLogin != _account.Login;
                    RaisePropertyChanged("IsValid");
                }

                RaisePropertyChanged("Login");
                RaisePropertyChanged("CheckResult");
                // Save and login-check availability both depend on IsValidLogin, so both are
                // re-evaluated on every edit.
                GetSaveCommand().RaiseCanExecuteChanged();
                CheckLoginCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Провере ввод и формат логина.
        /// </summary>
        /// <param name="login">Логин, который необходимо проверить.</param>
        private bool IsValidLogin(string login)
        {
            // Null or empty text is rejected for new and existing accounts alike.
            if (string.IsNullOrEmpty(login))
            {
                return false;
            }

            // Existing accounts accept any non-empty login. New ones need two or more ASCII
            // letters and nothing else, so "ab" passes while "a", "a1" and " ab" fail, because the
            // check runs on the untrimmed text.
            return !_isNewAccount || Regex.IsMatch(login, @"^[a-zA-Z]{2,}$"); 
        }

        /// <summary>
        /// Указывает, что пароль необходимо вводить повторно.
        /// </summary>
        public bool PasswordMustBeReentered
        {
            // True only for an existing account whose login changed while neither password field
            // has been edited yet. CanUpdateUser blocks saving in exactly this state.
            get { return !_isNewAccount && _isChangedLogin && !_passwordMustBeReentered; }
        }

        #endregion public Login Property

        #region public Description Property

        /// <summary>
        /// Получает или задает описание учетной записи.
        /// </summary>
        public string Description
        {
            get
            {
                return _account.Description;
            }
            set
            {
                // Writes straight into the editor without any validation.
                _account.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        #endregion public Description Property

        #region public Name Property

        /// <summary>
        /// Получает или задает имя.
        /// </summary>
        public string Name
        {
            get { return _account.Name; }
            set
            {
                // Equal values are skipped, so no redundant change notification is raised.
                if (_account.Name == value)
                {
                    return;
                }

                _account.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        #endregion public Name Property

        #region public IsEnabled Property

        /// <summary>
        /// Получает или задает значение активности учетной записи.
        /// </summary>
        public bool IsEnabled
        {
            // The stored flag is nullable and null counts as disabled, so
            // IsBlockingDescriptionVisible is true for an account whose flag was never set.
            get { return _account.IsEnabled == true; }
            set
            {
                _account.IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
                // The blocking description's visibility is derived from this flag, so it needs its
                // own notification.
                RaisePropertyChanged("IsBlockingDescriptionVisible");
            }
        }

        #endregion public IsEnabled Property

        #region public IsBlockingDescriptionVisible Property

        /// <summary>
        /// Получает видимость описания блокировки.
        /// </summary>
        public bool IsBlockingDescriptionVisible
        {
            get { return !IsEnabled; }
        }

        #endregion public IsBlockingDescriptionVisible Property

        #region public BlockingDescription Property

        /// <summary>
        /// Получает или задает причину блокировки.
        /// </summary>
        public string BlockingDescription
        {
            get { return _account.BlockingDescription; }
            // No change notification is raised for this property.
            set { _account.BlockingDescription = value; }
        }

        #endregion public BlockingDescription Property

        #region public PhoneNumber Property

        /// <summary>
        /// Получает или задает телефонный номер.
        /// </summary>
        public string PhoneNumber
        {
            get { return _account.PhoneNumber; }
            set
            {
                _account.PhoneNumber = value;
                // The phone-number rule in the indexer feeds CanUpdateUser, so the save command is
                // re-evaluated after each edit. No PropertyChanged is raised for this property.
                GetSaveCommand().RaiseCanExecuteChanged();
            }
        }

        #endregion public PhoneNumber Property

        #region public bool CanChangeSecurity Property

        /// <summary>
        /// Значение определяющее, возможно ли изменять роль для данного Аккаунта
        /// </summary>
        public bool CanChangeSecurity
        {
            get
            {
                // False when the edited account is the signed-in one. The same comparison is
                // passed to each PositionAssignmentViewModel built here as a constructor argument.
                return !(_account.AccountId == _authorizedAccountId);
            }
        }

        #endregion public bool CanChangeSecurity Property

        #region public CheckResult Property

        /// <summary>
        /// Backing field for the login-check message. The Login setter resets it to empty without
        /// going through the property.
        /// </summary>
        private string _checkResult;

        /// <summary>
        /// Получает или задает результат проверки логина.
        /// </summary>
        public string CheckResult
        {
            get { return _checkResult; }
            set
            {
                _checkResult = value;
                RaisePropertyChanged("CheckResult");
            }
        }

        #endregion public CheckResult Property

        #region public CheckResultColor Property

        /// <summary>
        /// Starts black, the same colour CheckLoginCompleted uses when the check returns no
        /// response.
        /// </summary>
        private SolidColorBrush _checkResultColor = Brushes.Black;

        /// <summary>
        /// Получает или задает цвет результата проверки логина.
        /// </summary>
        public SolidColorBrush CheckResultColor
        {
            get { return _checkResultColor; }
            set
            {
                _checkResultColor = value;
                RaisePropertyChanged("CheckResultColor");
            }
        }

        #endregion public CheckResultColor Property

        #region public Password Property

        /// <summary>
        /// Stays null for a new account until the user types. For an existing account the
        /// constructor stores a masked placeholder, and SaveAccount sends it only if a password
        /// field was changed.
        /// </summary>
        private string _password;

        /// <summary>
        /// Получает или задает пароль.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // Any real change, including clearing the placeholder, marks the password fields
                // as touched. The flag is never reset, so from then on both fields are fully
                // validated.
                if (_password != value)
                {
                    _passwordMustBeReentered = true;
                }

                _password = value;
                RaisePropertyChanged("Password");
                // Both fields are re-raised because each one's validation compares it with the
                // other, so editing one can set or clear the other's error.
                RaisePropertyChanged("ConfirmPassword");
                RaisePropertyChanged("IsValid");
                GetSaveCommand().RaiseCanExecuteChanged();
            }
        }

        #endregion public Password Property

        #region public ConfirmPassword Property

        /// <summary>
        /// Starts empty for an existing account, so once either field is edited both must be filled
        /// in and must match.
        /// </summary>
        private string _confirmPassword;

        /// <summary>
        /// Получает или задает подтверждение пароля.
        /// </summary>
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                if (_confirmPassword != value)
                {
                    _passwordMustBeReentered = true;
                }

                _confirmPassword = value;
                RaisePropertyChanged("Password");
                RaisePropertyChanged("ConfirmPassword");
                RaisePropertyChanged("IsValid");
                // Save enablement depends on both fields matching, which CanUpdateUser checks.
                GetSaveCommand().RaiseCanExecuteChanged();
            }
        }

        #endregion public ConfirmPassword Property

        #region public IsTempalateAccount property

        /// <summary>
        /// Является ли аккаунт шаблонным
        /// </summary>
        public bool IsTepmlateAccount
        {
            get
            {
                // UserType is a nullable int. Null, or any value other than Template, reads as
                // false.
                var type = _account.UserType;
                return type.HasValue && type.Value == (int)AccountType.Template;
            }

            set
            {
                // Clearing the flag always sets the type to User, whatever value it held before.
                _account.UserType = value ? (int)AccountType.Template : (int)AccountType.User;
                RaisePropertyChanged("IsTepmlateAccount");
            }
        }

        #endregion public IsTempalateAccount property

        #region public IsExtendedFunctionalityModeEnabled property

        /// <summary>
        /// Включен ли для этой учетной записи режим с расширенной функциональностью.
        /// </summary>
        public bool IsExtendedFunctionalityModeEnabled
        {
            // A null value in the editor reads as off. The setter stores a concrete value and
            // raises no notification.
            get { return _account.IsExtendedFunctionalityModeEnabled ?? false; }
            set { _account.IsExtendedFunctionalityModeEnabled = value; }
        }

        #endregion public IsExtendedFunctionalityModeEnabled property

        #region public IsCurrentUserAdmin Property

        /// <summary>
        /// Определеяет, является ли текущий пользователь администратором. 
        /// </summary>
        public bool IsCurrentUserAdmin
        {
            // Fixed at construction. CanCreatePosition uses it to decide whether the role check is
            // skipped.
            get { return _isCurrentUserAdmin; }
        }
        #endregion public IsCurrentUserAdmin Property


        #region AccessViewModel Property

        /// <summary>
        /// Получает модель представления содержащую привязку к созданным должностям
        /// </summary>
        public PositionAssignmentViewModel AccessViewModel
        {
            get { return _accessViewModel; }
            private set
            {
                // Set through this setter after a position is created, so bindings to
                // AccessViewModel pick up the rebuilt model. GetAccountPositionsAssignment reads
                // the same field.
                _accessViewModel = value;
                RaisePropertyChanged("AccessViewModel");
            }
        }

        #endregion AccessViewModel Property

        #region UpdateUserCommand Property

        private readonly DelegateCommand _updateUserCommand;

        /// <summary>
        /// Команда, сохраняющая данные об пользователе в базу данных.
        /// </summary>
        public DelegateCommand GetSaveCommand()
        {
            // The constructor binds the dialog footer's Ok button to this same command instance.
            return _updateUserCommand;
        }

        #endregion UpdateUserCommand Property

        #region CancelCommand Property

        private readonly DelegateCommand _cancelCommand;

        /// <summary>
        /// Команда, закрывающая представление.
        /// </summary>
        public DelegateCommand GetCancelCommand()
        {
            return _cancelCommand;
        }

        #endregion CancelCommand Property

        #region CheckLoginCommand Property

        /// <summary>
        /// Команда, проверяющая вводимый логин.
        /// </summary>
        public DelegateCommand CheckLoginCommand { get; private set; }

        /// <summary>
        /// Команда, открывающая представление создания должности
        /// </summary>
        public DelegateCommand CreatePositionCommand { get; private set; }

        #endregion CheckLoginCommand Property

        #region EditUserViewModel

        /// <summary>
        /// Создает представление и устанавливает зачения по-умолчанию.
        /// </summary>
        /// <param name="projectsProvider">Провайдер проектов.</param>
        /// <param name="positionsProvider">Провайдер привязок должностей.</param>
        /// <param name="assignedAccountsProvider">Провайдер необходимых назначений.</param>
        /// <param name="account">Аккаунт, который редактируем. Если редактируем не существующий, то null.</param>
        /// <param name="authorizedAccountId">UserId авторизованного сотрудника.</param>
        /// <param name="isEdit">Режим - редактирование/создание.</param>
        /// <param name="isCurrentUserAdmin">Является ли текущий пользователь администратором.</param>
        /// <param name="authorizedScopeInfo">Информация о зоне ответственности авторизованного сотрудника.</param>
        public EditUserViewModel(Func<ScopeDto[]> projectsProvider, Func<PositionDto[]> positionsProvider, 
            int[] assignedAccountsProvider, AccountExtraDataDto account, int authorizedAccountId, 
            bool isEdit, bool isCurrentUserAdmin, IScopeInfo authorizedScopeInfo)
        {
            // The authorization fields are set first because the new-account branch below reads
            // the company from authorizedScopeInfo.
            _isCurrentUserAdmin = isCurrentUserAdmin;
            _authorizedScopeInfo = authorizedScopeInfo;
            _authorizedAccountId = authorizedAccountId;

            // A null account means creation. The fresh editor is enabled, placed in the signed-in
            // user's company and typed as a regular user.
            if (account == null)
            {
                _isNewAccount = true;
                _account = new AccountExtraDataDto().ToEditor();
                _account.IsEnabled = true;
                _account.CompanyId = authorizedScopeInfo.CompanyId;
                _account.UserType = (int)AccountType.User;
            }
            else
            {
                _account = account.ToEditor();
                // These values go to the fields, not the properties, so _passwordMustBeReentered
                // stays false and the placeholder counts as untouched.
                _password = "********";
                _confirmPassword = "";
            }

            // The original login is captured here so later edits can be compared with it.
            _login = _account.Login;
            _oldLogin = _login;
            _customDataViews = new Dictionary<Guid, ViewInfo>();
            _customDataViewProviders = new Dictionary<Guid, IEditCustomDataViewProvider>();

            #region Формирование наборов провайдеров данных для сохранения ассоциированных дополнительных данных

            // Must run after _account and _isNewAccount are set, because it filters providers on
            // their availability at creation time.
            FillCustomDataViewProviders();

            #endregion Формирование наборов провайдеров данных для сохранения ассоциированных дополнительных данных

            #region Формирование комманд

            // The commands are created before the footer buttons, which take them from
            // GetSaveCommand and GetCancelCommand.
            _updateUserCommand = new DelegateCommand(UpdateUser, CanUpdateUser);
            _cancelCommand = new DelegateCommand(Cancel);
            CheckLoginCommand = new DelegateCommand(CheckLogin, CanCheckLogin);
            CreatePositionCommand = new DelegateCommand(CreatePosition, CanCreatePosition);
            #endregion Формирование комманд

            var header = isEdit 
                ? Scout.Plugins.Core.Client.Manager.Properties.Resources.UsersViewModel_EditUserTitle 
                : Scout.Plugins.Core.Client.Manager.Properties.Resources.UsersViewModel_AddUserTitle;
            var buttons = new[] { DialogButton.CreateOkButton(GetSaveCommand(), false), DialogButton.CreateCancelButton(GetCancelCommand(), false) };

            HeaderSettings = new DialogHeaderSettings(header);
            FooterSettings = new DialogFooterSettings(buttons);

            // A missing provider and a provider returning null both give an empty array, so later
            // code can enumerate _projects and _positions.
            _projects = projectsProvider == null ? new ScopeDto[0] : projectsProvider() ?? new ScopeDto[0];
            _positions = positionsProvider == null ? new PositionDto[0] : positionsProvider() ?? new PositionDto[0];
            // A new account has no assignments yet, so the passed array is ignored and an empty
            // one is used.
            _assignedAccounts = _isNewAccount ? new int[0] : assignedAccountsProvider;
            _createdPositions = new List<PositionDto>();

            #region Формирование моделей доступа

            // The last argument is the state-change callback, which clears IsBusy and refreshes
            // the commands on the UI thread. CompanyId falls back to 0 when it is unset.
            _accessViewModel = new PositionAssignmentViewModel(_projects, _positions, _assignedAccounts, _account.CompanyId??0, !(_account.AccountId == _authorizedAccountId), OnPositionScopeStatesChanged);
            #endregion
        }

        /// <summary>
        /// Проверяет, можно ли создать должность.
        /// </summary>
        /// <returns>true - команда может быть выполнена; false - команда не может быть выполнена.</returns>
        private bool CanCreatePosition()
        {
            // Administrators may always create positions. Others need a role at or above
            // ProjectManager in the enum's order, and a missing role denies it.
            if (!IsCurrentUserAdmin)
            {
                return _authorizedScopeInfo.RoleId == null ?
                    false :
                    (PositionRole)_authorizedScopeInfo.RoleId.Value >= PositionRole.ProjectManager;
            }
            return true;
        }

        /// <summary>
        /// Открывает представление создания должности.
        /// </summary>
        private void CreatePosition()
        {
            if (_projects == null)
            {
                return;
            }

            // The editor receives the signed-in user's role and company, with 0 used when either
            // is null, plus the project list and an empty second scope list.
            var editPositionViewModel = new PositionEditViewModel((PositionRole)(_authorizedScopeInfo.RoleId ?? 0), _authorizedScopeInfo.CompanyId ?? 0, _projects, new ScopeDto[0], null);
            // The callback runs when the dialog closes and receives its result. It is the only
            // path into CreateNewPosition.
            DialogHelper.ShowWindow(new EditPositionView { Model = editPositionViewModel }, editPositionViewModel, 
                dialogResult => CreateNewPosition(dialogResult, editPositionViewModel));
        }

        /// <summary>
        /// Создает новую должность.
        /// </summary>
        /// <param name="isOk">Результат диалога.</param>
        /// <param name="editPositionViewModel">Редактор должности.</param>
        private void CreateNewPosition(bool? isOk, PositionEditViewModel editPositionViewModel)
        {
            // Only an explicit Ok result continues. False and null both end here with nothing
            // created.
            if (isOk != true)
            {
                return;
            }

            try
            {
                var newPosition = new PositionDto
                {
                    Name = editPositionViewModel.Name,
                    Description = editPositionViewModel.Description,
                    OwnerId = _authorizedScopeInfo.CompanyId ?? 0,
                };
                // Creation is a request with a callback. The three-argument CreatePosition
                // continues once the new identifier comes back.
                ScopesModel.Instance.RequestCreatePosition(newPosition, positionId => CreatePosition(editPositionViewModel, newPosition, positionId));
            }
            catch (Exception exception)
            {
                // Exceptions thrown while building or sending the request go to the exception
                // policy when one is registered.
                ExceptionPolicy.Instance?.HandleException(exception);
            }
        }

        /// <summary>
        /// Задать привязки проектов к должности
        /// </summary>
        /// <param name="editPositionViewModel">Редактор должности.</param>
        /// <param name="newPosition">Новая должность.</param>
        /// <param name="positionId">Идентификатор новой.</param>
        private void CreatePosition(PositionEditViewModel editPositionViewModel, PositionDto newPosition, ObjectIdResponse positionId)
        {
            // A missing response, or an identifier that is null or 0, ends the flow without
            // touching the assignment model.
            if (newPosition == null || positionId == null || !positionId.Id.HasValue || positionId.Id.Value == 0)
            {
                return;
            }

            // The DTO gets its identifier here so the later CheckPosition calls can find it by
            // PositionId.
            newPosition.PositionId = positionId.Id.Value;
            // A null assignment from the editor leaves the position created but without scope
            // bindings, and the assignment model is not rebuilt.
            var result = editPositionViewModel?.GetScopesAssignment();
            if (result == null)
            {
                return;
            }

            ScopesModel.Instance.RequestAssignPositionScopes(new PositionScopesAssignment {
                PositionId = positionId.Id.Value,
                ScopeRoleAssignments = result.ScopeRoleAssignments,
                UnassignedScopeIds = result.UnassignedScopeIds 
            }, isCompleted => { 
                // The assignment view model is rebuilt with the positions created earlier and the
                // new position added to a copy of _positions; _positions itself is not changed.
                var projects = _projects;
                // Example: with _positions holding A and B, _createdPositions holding C and
                // newPosition D, the new model receives A, B, C and D. Distinct drops any entry
                // that compares equal to an earlier one.
                var positions = new List<PositionDto>(_positions.Concat(_createdPositions)) { newPosition }.Distinct().ToArray();
                AccessViewModel = new PositionAssignmentViewModel(projects, positions, _assignedAccounts, _account.CompanyId ?? 0, !(_account.AccountId == _authorizedAccountId), 
                    () => ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        // This callback runs on the UI thread once the new assignment model
                        // reports a state change. It records the new position in _createdPositions,
                        // which GetPositions returns, and checks every position created so far,
                        // since the rebuilt model starts from the account's stored assignments.
                        _createdPositions.Add(newPosition);
                        foreach (var createdPosition in _createdPositions)
                        {
                            AccessViewModel.CheckPosition(createdPosition.PositionId);
                        }
                        // The rebuilt model's callback now clears IsBusy and refreshes the three
                        // commands, as OnPositionScopeStatesChanged does for the first model.
                        IsBusy = false;
                        GetSaveCommand().RaiseCanExecuteChanged();
                        GetCancelCommand().RaiseCanExecuteChanged();
                        CheckLoginCommand.RaiseCanExecuteChanged();
                    }));
            });
        }

        #endregion EditUserViewModel

        #region Cancel

        /// <summary>
        /// Закрывает представление.
        /// </summary>
        private void Cancel()
        {
            // Cancels a save that is still running, if one was started, before the dialog is told
            // to close with a negative result.
            _cancellationTokenSource?.Cancel();
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        #endregion Cancel

        #region CanUpdateUser

        /// <summary>
        /// Проверяет, можно ли выполнить команду.
        /// </summary>
        /// <returns>true - команда может быть выполнена; false - команда не может быть выполнена.</returns>
        private bool CanUpdateUser()
        {
            // Защита от повторного нажатия
            if (IsBusy)
            {
                return false;
            }

            // Only views already opened through GetCustomDataView are in _customDataViews. A
            // stored null view, or any view model whose IsValid is not true, blocks saving; types
            // that were never opened do not.
            var allRelativeViewModels = _customDataViews.Where(x => x.Value == null || x.Value.ViewModel?.IsValid != true);

            // Если хотя бы одна
            if (allRelativeViewModels.Any())
            {
                return false;
            }

            // A non-empty indexer result means the phone number has the wrong format.
            if (!string.IsNullOrEmpty(this["PhoneNumber"]))
            {
                return false;
            }

            // Для создания: если не внесены некоторые данные, сохранение не происходит и кнопка ОК отключается.
            if (_isNewAccount)
            {
                // For creation, both password fields are required and must match. The password
                // must also pass the indexer's Password rule, including the strength check, since
                // typing a password sets _passwordMustBeReentered.
                return IsValidLogin(_login) && !string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(this["Password"]) &&
                       !string.IsNullOrEmpty(ConfirmPassword) && Password == ConfirmPassword && !IsBusy;
            }

            // An existing account whose login changed must get a new password before it can be
            // saved. PasswordMustBeReentered reports this same state.
            if (_isChangedLogin && !_passwordMustBeReentered)
            {
                 return false;
            }

            if (_passwordMustBeReentered)
            {
                // Once either password field has been touched, the same rules as for creation
                // apply.
                return IsValidLogin(_login) && !string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(this["Password"]) &&
                       !string.IsNullOrEmpty(ConfirmPassword) && Password == ConfirmPassword && !IsBusy;
            }

            // Nothing password-related changed, so only the login has to be valid.
            return IsValidLogin(_login) && !IsBusy;
        }

        #endregion CanUpdateUser

        #region UpdateUser

        /// <summary>
        /// Асинхронно сохранияет выбранного пользователя в базе данных.
        /// </summary>
        private async void UpdateUser()
        {
            // Set before the await so that CanUpdateUser and CanCheckLogin return false during the
            // save.
            IsBusy = true;

            try
            {
                // A new source is created for each save, so Cancel affects only the latest one.
                _cancellationTokenSource = new CancellationTokenSource();

                // Only providers that also implement ISavingCustomDataViewProvider take part.
                // UpdateUserSpecificData and the token are handed to SaveAsync together with them.
                await CustomDataSavingExtension.SaveAsync(_customDataViewProviders.Values.OfType<ISavingCustomDataViewProvider>().ToArray(), 
                                                        UpdateUserSpecificData, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Other failures go to the exception policy when one is registered. A cancellation
                // is swallowed, since Cancel has already raised Completed.
                ExceptionPolicy.Instance?.HandleException(exception);
            }
            finally
            {
                // Cleared in every outcome, so the commands are not left disabled.
                IsBusy = false;
            }
        }

        #region UpdateUserSpecificData

        /// <summary>
        /// Сохраняет специфичные данные об редактируемом аккаунте.
        /// </summary>
        private void UpdateUserSpecificData()
        {
            // The trimmed _login is written back here, matching the value stored by the Login
            // setter.
            _account.Login = _login.Trim();
            // The handler list is read now, before dispatching, and the event is then raised with
            // true on the UI thread. The account itself is not sent here; SaveAccount builds the
            // DTO, and nothing in this class calls it.
            var handler = Completed;
            ThreadExtensions.BeginInvokeInUiThread(() => handler?.Invoke(this, new DialogResultEventArgs(true)));
        }

        #endregion UpdateUserSpecificData

        #endregion UpdateUser

        #region CanCheckLogin

        /// <summary>
        /// Проверяет, можно ли выполнить команду.
        /// </summary>
        /// <returns>true - команда может быть выполнена; false - команда не может быть выполнена.</returns>
        private bool CanCheckLogin()
        {
            // Uses the same login rule as saving, and a busy model also blocks the check.
            return IsValidLogin(_login) && !IsBusy;
        }

        #endregion CanCheckLogin

        #region CheckLogin

        /// <summary>
        /// Асинхронно проверяет, занят ли введенный логин.
        /// </summary>
        private void CheckLogin()
        {
            // Cleared again in CheckLoginCompleted, which is the request's callback.
            IsBusy = true;
            // The request is started from a thread-pool task. Login is sent untrimmed, exactly as
            // typed.
            Task.Factory.StartNew(CheckLoginStart);
        }

        /// <summary>
        /// Запускает проверку логина.
        /// </summary>
        private void CheckLoginStart()
        {
            ScopesModel.Instance.RequestCheckLogin(Login, CheckLoginCompleted);
        }

        /// <summary>
        /// Отображает результат проверки логина.
        /// </summary>
        /// <param name="isCompleted">Результат возвращаемой операции</param>
        private void CheckLoginCompleted(ObjectOperationResponse isCompleted)
        {
            // A null response means the check failed, so the colour goes back to black and an
            // error text is shown.
            if (isCompleted != null)
            {
                // Result false means no account uses the login, so it is shown as free in green.
                // True shows it as taken in red.
                if (!isCompleted.Result)
                {
                    CheckResultColor = Brushes.Green;
                    CheckResult = Scout.Plugins.Core.Client.Manager.Properties.Resources.EditUserViewModel_LoginFree;
                }
                else
                {
                    CheckResultColor = Brushes.Red;
                    CheckResult = Scout.Plugins.Core.Client.Manager.Properties.Resources.EditUserViewModel_LoginUse;
                }
            }
            else
            {
                CheckResultColor = Brushes.Black;
                CheckResult = Scout.Plugins.Core.Client.Manager.Properties.Resources.EditUserViewModel_LoginError;
            }

            // Cleared on every path.
            IsBusy = false;
        }

        #endregion CheckLogin

        #region IDataErrorInfo

        /// <summary>
        /// Проверяет достоверность данных, введенных в код, стиль данных, какую-либо предварительную валидацию.
        /// </summary>
        /// <param name="columnName">Имя свойства по ссылкох на которое проводится валидация.</param>
        /// <returns>Строка с ошибкой валидации. </returns>
        public override string this[string columnName]
        {
            // Called per property name. An empty string means no error, and property names not
            // handled here also get an empty string.
            get
            {
                if (columnName == "Login")
                {
                    // Uses the raw _login, so the message reflects exactly what is typed.
                    if (!IsValidLogin(_login))
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_NotValidLogin;
                    }
                }


                if (columnName == "Password")
                {
                    // For a new account, an empty password is an error even before the field was
                    // touched.
                    if (string.IsNullOrEmpty(Password) && _isNewAccount)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    // An existing account whose password fields were never edited keeps the
                    // placeholder and gets no error.
                    if (!_passwordMustBeReentered)
                    {
                        return string.Empty;
                    }

                    if (string.IsNullOrEmpty(Password))
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    // The strength rules live in PasswordValidator. A mismatch is reported only
                    // after the password itself passes.
                    if (!PasswordValidator.IsPasswordValid(Password))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.PasswordValidationError;
                    }

                    if (Password != ConfirmPassword)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_PasswordField;
                    }
                }

                if (columnName == "ConfirmPassword")
                {
                    // Mirrors the Password rules, except for the strength check, which applies to
                    // Password only.
                    if (string.IsNullOrEmpty(ConfirmPassword) && _isNewAccount)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    if (!_passwordMustBeReentered)
                    {
                        return string.Empty;
                    }

                    if (string.IsNullOrEmpty(ConfirmPassword))
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                    }

                    if (Password != ConfirmPassword)
                    {
                        return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_PasswordField;
                    }
                }

                if (columnName == "PhoneNumber" && !string.IsNullOrEmpty(PhoneNumber))
                {
                    // Example: "12345678901" (11 characters) passes, while "1234567890" and "123
                    // 4567890" fail. No other characters are checked, and an empty value passes
                    // because of the guard above.
                    if (PhoneNumber.Length != 11 || PhoneNumber.Contains(" "))
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
                    }
                }

                return string.Empty;
            }
        }

        #endregion IDataErrorInfo

        #region IDialog

        /// <summary>
        /// Заголовок.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; }

        /// <summary>
        /// Подвал.
        /// </summary>
        public DialogFooterSettings FooterSettings { get; }

        /// <summary>
        /// Событие возникающее для закрытия представления.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        #endregion IDialog

        #region public CustomData Type Information Property

        /// <summary>
        /// Возвращает описания типов дополнительных данных, доступных для редактирования домашнего пользователя.
        /// </summary>
        public Tuple<Guid, string>[] GetCustomDataTitles()
        {
            // Builds a (type, title) pair for every registered non-null provider, in the
            // dictionary's enumeration order. The type can be passed back to GetCustomDataView.
            var providers = _customDataViewProviders;
            if (providers == null)
            {
                return new Tuple<Guid, string>[0];
            }

            var availableCustomDataTypes = new List<Tuple<Guid, string>>(providers.Count);

            foreach (var provider in providers)
            {
                if (provider.Value != null)
                {
                    availableCustomDataTypes.Add(new Tuple<Guid, string>(provider.Key, provider.Value.GetTitle()));
                }
            }                

            return availableCustomDataTypes.ToArray();
        }

        #endregion public CustomData Type Information Property

        #region public CustomData Provider Methods

        /// <summary>
        /// Наполняет набор проваддеров дополнительных данных, доступных для редактирования домашнего пользователя.
        /// </summary>
        private void FillCustomDataViewProviders()
        {
            if (_account != null)
            {
                // Takes the providers registered for the account domain object type. For a new
                // account, only those marked as available at creation time are kept.
                var customDataViewProviders = CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(Scout.Plugins.Core.CoreDomainObjects.CoreDomainObject.Account);
                
                foreach (var provider in customDataViewProviders)
                {
                    if (provider != null && (provider.IsCreationTimeAvailable || !_isNewAccount))
                    {
                        var customDataType = provider.GetCustomDataType();

                        // Add throws if a second provider has the same custom data type, which
                        // aborts the constructor.
                        _customDataViewProviders.Add(customDataType, provider);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает визуальное представление для редактирования дополнительных данных по специфичному типу.
        /// </summary>
        /// <param name="customDataType">Специфичный тип дополнительных данных.</param>
        public async Task<FrameworkElement> GetCustomDataView(Guid customDataType)
        {
            IEditCustomDataViewProvider customDataViewProvider;

            // An unknown type or a null provider yields null rather than an error.
            if (!_customDataViewProviders.TryGetValue(customDataType, out customDataViewProvider) || customDataViewProvider == null)
            {
                return null;
            }

            ViewInfo customDataView;

            // Each type is loaded once, and later calls return the cached view.
            if (_customDataViews.TryGetValue(customDataType, out customDataView) && customDataView != null)
            {
                return customDataView.View;
            }

            // The model is busy during the load, so save and login-check stay disabled until the
            // view exists.
            IsBusy = true;

            try
            {
                var customDataResponse = await GetCustomDataResponse(customDataViewProvider);

                customDataView = customDataViewProvider.GetViewToEdit(customDataResponse);

                // Stored under the provider's own type. A null result from GetViewToEdit is stored
                // too, and CanUpdateUser then keeps saving disabled.
                _customDataViews.Add(customDataViewProvider.GetCustomDataType(), customDataView);

                if (customDataView?.ViewModel != null)
                {
                    // Subscribing lets a change of the view model's IsValid re-evaluate the save
                    // command through OnViewModelPropertyChanged.
                    customDataView.ViewModel.PropertyChanged += OnViewModelPropertyChanged;
                }
            }
            finally
            {
                // Cleared even when the load throws; the exception then reaches the caller.
                IsBusy = false;
            }
            
            return customDataView?.View;
        }

        /// <summary>
        /// Обработчик события изменения свойств модели представления
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsValid matters here, because CanUpdateUser reads it from every loaded view
            // model.
            if (e.PropertyName == nameof(ViewModelBase.IsValid))
            {
                GetSaveCommand().RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Возвращает дополнительные данные для отображения в представлении для редактирования.
        /// </summary>
        /// <param name="viewProvider">Провайдер.</param>
        private async Task<CustomDataResponse> GetCustomDataResponse(IShowCustomDataViewProvider viewProvider)
        {
            // Requests this provider's data type for the edited account.
            var customDataResponse = await CustomDataModel.Instance.GetCustomData(new CustomDataRequest
                        {
                            CustomDataType = viewProvider.GetCustomDataType(),
                            DomainObjectType = Scout.Plugins.Core.CoreDomainObjects.CoreDomainObject.Account,
                            DomainObjectId = _account.AccountId
                        });

            // Example: a NotFound error becomes a response carrying the provider's default data
            // for this account, so the editor opens with defaults. A null response stays null, and
            // any other response, including other errors, is returned unchanged.
            return customDataResponse == null ? null :
                (customDataResponse.ErrorCode.HasValue && customDataResponse.ErrorCode.Value == CustomDataErrorCode.NotFound ?
                 new CustomDataResponse { CustomData = new CustomData
                                                       {
                                                           CustomDataType = viewProvider.GetCustomDataType(),
                                                           DomainObjectId = _account.AccountId,
                                                           DomainObjectType = Scout.Plugins.Core.CoreDomainObjects.CoreDomainObject.Account,
                                                           Data = viewProvider.GetDefaultCustomData()
                                                       }}
                            : customDataResponse);
        }

        /// <summary>
        /// Возвращает новые, измененные данные.
        /// </summary>
        public CustomData[] GetCustomDataList()
        {
            if (_customDataViewProviders == null)
            {
                return new CustomData[0];
            }

            // Only views that were opened are read, so data of unopened types is not included.
            var customDataCollection = new List<CustomData>(_customDataViews.Count);

            foreach (var customDataView in _customDataViews)
            {
                try
                {
                    IEditCustomDataViewProvider customDataViewProvider;

                    if (!_customDataViewProviders.TryGetValue(customDataView.Key, out customDataViewProvider) || customDataViewProvider == null)
                    {
                        continue;
                    }

                    // The provider turns its view model's state into the data to store. Null means
                    // there is nothing to save for that type.
                    var customData = customDataViewProvider.GetCustomData(customDataView.Value.ViewModel);

                    if (customData == null)
                    {
                        continue;
                    }

                    customDataCollection.Add(new CustomData
                                                {
                                                    CustomDataType = customDataViewProvider.GetCustomDataType(),
                                                    DomainObjectType = Scout.Plugins.Core.CoreDomainObjects.CoreDomainObject.Account,
                                                    DomainObjectId = _account.AccountId,
                                                    Data = customData
                                                });
                }
                catch (Exception exception)
                {
                    // A failure for one type is logged and that type is left out, while the
                    // remaining types are still collected.
                    Scout.Infrastructure.Logging.LogManager.ExceptionLog.Error(exception);
                }
            }            

            return customDataCollection.ToArray();
        }

        #endregion public CustomData Provider Methods

        #region Utils

        /// <summary>
        /// Проделывает операции для бесшовной совместной работы многопоточной асинхроности, присущей WPF приложениям.
        /// </summary>
        private void OnPositionScopeStatesChanged()
        {
            // The work is posted to the UI thread, where IsBusy is cleared and all three commands
            // re-query their state.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                IsBusy = false;
                GetSaveCommand().RaiseCanExecuteChanged();
                GetCancelCommand().RaiseCanExecuteChanged();
                CheckLoginCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Преобразует все изменения привязок в формат сохранения данных.
        /// </summary>
        public AccountPositionsAssignment GetAccountPositionsAssignment()
        {
            // Reads the current model, which is the rebuilt one once a position has been created
            // here.
            return _accessViewModel.GetAssignmentChanges();
        }

        /// <summary>
        /// Преобразует внесенные в систему данные в формат сохранения об аккаунте.
        /// </summary>
        public AccountExtraDataDto SaveAccount()
        {
            // Example: an existing account whose password fields were never edited gets null, so
            // the masked placeholder is never copied. A new account, or one with an edited
            // password field, sends the typed password.
            _account.Password = _isNewAccount || _passwordMustBeReentered ?  _password : null;  
            // Produces the DTO from the editor, which holds the trimmed login written by the Login
            // setter and by UpdateUserSpecificData.
            return _account.Save();
        }

        #endregion Utils
    }
}
