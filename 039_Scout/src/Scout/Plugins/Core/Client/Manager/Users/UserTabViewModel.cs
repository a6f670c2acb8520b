using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using CloneUser;
using UserEditing;
using Microsoft.Win32;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    /// The users (dispatcher accounts) tab of a scope: lists the accounts of the selected company or
    /// position and adds, edits, clones and deletes them through the user dialogs.
    /// </summary>
    public class UserTabViewModel : ViewModelBase, IScopeTabViewModel
    {
        private readonly CoreScopeContext _context;
        private readonly Func<ScopeDto[]> _getScopes;
        private readonly Func<PositionDto[]> _getPositions;

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _deleteCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _editManyCommand;
        private readonly DelegateCommand _refreshCommand;
        private readonly DelegateCommand _exportUsersCommand;
        private readonly DelegateCommand _cloneUserCommand;

        private IScopeInfo _currentScope;
        private ObservableCollection<UserViewModel> _users;
        private UserViewModel _selectedItem;
        private UserViewModel[] _selectedItems;
        private string _fullTextSearch;

        public UserTabViewModel(CoreScopeContext context, Func<ScopeDto[]> getScopes, Func<PositionDto[]> getPositions)
        {
            _context = context;
            _getScopes = getScopes;
            _getPositions = getPositions;
            _users = new ObservableCollection<UserViewModel>();
            _selectedItems = new UserViewModel[0];

            _addCommand = new DelegateCommand(Add, CanAdd);
            _deleteCommand = new DelegateCommand(Delete, CanDelete);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _editManyCommand = new DelegateCommand(EditMany, CanEditMany);
            _exportUsersCommand = new DelegateCommand(ExportUsers);
            _refreshCommand = new DelegateCommand(Refresh, CanRefresh);
            _cloneUserCommand = new DelegateCommand(CloneUser, CanEdit);
        }

        public DelegateCommand AddCommand => _addCommand;
        public DelegateCommand DeleteCommand => _deleteCommand;
        public DelegateCommand EditCommand => _editCommand;
        public DelegateCommand EditManyCommand => _editManyCommand;
        public DelegateCommand RefreshCommand => _refreshCommand;
        public DelegateCommand ExportUsersCommand => _exportUsersCommand;
        public DelegateCommand CloneUserCommand => _cloneUserCommand;

        public ObservableCollection<UserViewModel> Users
        {
            get { return _users; }
            private set { _users = value; RaisePropertyChanged("Users"); }
        }

        public UserViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; _selectedItems = value == null ? new UserViewModel[0] : new[] { value }; RaisePropertyChanged("SelectedItem"); RaiseCanExecutesChanged(); }
        }

        /// <summary>
        /// The grid's selection, copied in by the view.
        /// </summary>
        public UserViewModel[] SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value ?? new UserViewModel[0];
                _selectedItem = _selectedItems.FirstOrDefault();
                RaisePropertyChanged("SelectedItems");
                RaisePropertyChanged("SelectedItem");
                RaiseCanExecutesChanged();
            }
        }

        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set { _fullTextSearch = value; RaisePropertyChanged("FullTextSearch"); }
        }

        public string SearchPlaceholderText => Resources.UserTabViewModel_SearchPlaceholderText;

        public void SetCurrentScope(IScopeInfo scopeInfo)
        {
            _currentScope = scopeInfo;
            RaiseCanExecutesChanged();
        }

        /// <summary>
        /// Writes the listed users to an Excel file the user picks, as the units and terminals tabs export
        /// their rows: a header row, then one row per user.
        /// </summary>
        private void ExportUsers()
        {
            var saveFileDialog = new SaveFileDialog { FileName = Resources.ExportFileName, DefaultExt = ".xlsx", Filter = Resources.ExcelFile_Filter };
            if (saveFileDialog.ShowDialog() != true)
                return;

            using (var fileStream = File.Create(saveFileDialog.FileName))
            {
                var writer = new ExcelWriter(fileStream);
                writer.BeginWrite();
                var index = 0;
                writer.WriteCell(0, index++, Resources.EditUserView_LoginLabel);
                writer.WriteCell(0, index++, Resources.EditUserView_NameLabel);
                writer.WriteCell(0, index++, Resources.EditUserView_DescriptionLabel);
                writer.WriteCell(0, index++, Resources.EditUserView_IsEnabledLabel);
                var row = 1;
                foreach (var user in Users)
                {
                    index = 0;
                    writer.WriteCell(row, index++, user.Login ?? "");
                    writer.WriteCell(row, index++, user.Name ?? "");
                    writer.WriteCell(row, index++, user.Description ?? "");
                    writer.WriteCell(row++, index++, user.IsEnabledText ?? "");
                }
                writer.EndWrite();
            }
        }

        public void Refresh()
        {
            var scope = _currentScope;
            if (scope == null)
            {
                Users = new ObservableCollection<UserViewModel>();
                return;
            }

            IsBusy = true;
            // A position lists the accounts assigned to it; a company lists its accounts and those
            // of its child companies.
            Task<OnlineAccountDtoV2[]> request = scope.IsPosition
                ? ScopesModel.Instance.RequestGetPositionAssignedAccountsWithStatusV2((ObjectIdRequest)scope.Id)
                : ScopesModel.Instance.RequestGetCompanyAndChildrenAccountsWithStatusV2(scope.CompanyId ?? scope.Id);

            request.ContinueWithUi(accounts =>
            {
                // A reply for a scope that is no longer selected is dropped.
                if (scope != _currentScope)
                {
                    return;
                }

                Users = new ObservableCollection<UserViewModel>(
                    (accounts ?? new OnlineAccountDtoV2[0])
                        .Where(a => a?.Account != null)
                        .Select(a => new UserViewModel(a.Account, a.LastTimeOnline, a.IsOnline)));
                SelectedItems = null;
                IsBusy = false;
            });
        }

        private bool CanRefresh()
        {
            return !IsBusy && _currentScope != null;
        }

        private bool CanAdd()
        {
            return !IsBusy && _currentScope != null && !_currentScope.IsPosition;
        }

        private bool CanEdit()
        {
            return !IsBusy && _selectedItems.Length == 1;
        }

        private bool CanDelete()
        {
            int currentUserId = GetCurrentUserId();
            return !IsBusy && _selectedItems.Any(u => u.Id != currentUserId);
        }

        private void Add()
        {
            ShowEditDialog(null, new int[0]);
        }

        private void Edit()
        {
            OpenWithAssignedPositions((user, assigned) =>
            {
                user.AssignedPositions = assigned;
                ShowEditDialog(user, assigned);
            });
        }

        /// <summary>
        /// Reads the selected account's positions before a dialog opens, as the edit and clone dialogs
        /// mark them in their position assignment.
        /// </summary>
        private void OpenWithAssignedPositions(Action<UserViewModel, int[]> showDialog)
        {
            var user = _selectedItem;
            if (user == null)
            {
                return;
            }

            IsBusy = true;
            ScopesModel.Instance.RequestGetAccountAssignedPositions((ObjectIdRequest)user.Id, positions =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    IsBusy = false;
                    showDialog(user, positions?.Positions?.Select(p => p.PositionId).ToArray() ?? new int[0]);
                });
            });
        }

        private void ShowEditDialog(UserViewModel user, int[] assignedPositions)
        {
            bool isEdit = user != null;
            var viewModel = new EditUserViewModel(_getScopes, _getPositions, assignedPositions, user?.GetUser(),
                GetCurrentUserId(), isEdit, ScopesModel.Instance.CurrentAccountInfo?.IsAdmin ?? false, _currentScope);

            DialogHelper.ShowWindow(new EditUserView { Model = viewModel }, viewModel, result =>
            {
                if (result != true)
                {
                    return;
                }

                var account = viewModel.SaveAccount();
                var assignment = viewModel.GetAccountPositionsAssignment();
                var customData = viewModel.GetCustomDataList();
                IsBusy = true;

                if (isEdit)
                {
                    ScopesModel.Instance.RequestUpdateAccount(new SaveAccountRequestV3(account), response =>
                    {
                        if (response == null || !response.Result)
                        {
                            ThreadExtensions.BeginInvokeInUiThread(() => IsBusy = false);
                            return;
                        }
                        SaveAssignmentsAndCustomData(account.AccountId, assignment, customData, null);
                    });
                }
                else
                {
                    ScopesModel.Instance.RequestCreateAccount(new SaveAccountRequestV3(account), response =>
                    {
                        if (response == null || !response.Id.HasValue || response.Id.Value <= 0)
                        {
                            ThreadExtensions.BeginInvokeInUiThread(() => IsBusy = false);
                            return;
                        }
                        SaveAssignmentsAndCustomData(response.Id.Value, assignment, customData, null);
                    });
                }
            });
        }

        private void CloneUser()
        {
            OpenWithAssignedPositions((user, assigned) =>
            {
                var viewModel = new CloneUserViewModel(_getScopes, _getPositions, assigned, user.GetUser(), GetCurrentUserId(), user.CompanyItemId);

                DialogHelper.ShowWindow(new CloneUserView { Model = viewModel }, viewModel, result =>
                {
                    if (result != true)
                    {
                        return;
                    }

                    var account = viewModel.SaveAccount();
                    var assignment = viewModel.GetAccountPositionsAssignment();
                    var customData = viewModel.GetCustomDataToSave();
                    int sourceAccountId = user.Id;
                    IsBusy = true;

                    ScopesModel.Instance.RequestCreateAccount(new SaveAccountRequestV3(account), response =>
                    {
                        if (response == null || !response.Id.HasValue || response.Id.Value <= 0)
                        {
                            ThreadExtensions.BeginInvokeInUiThread(() => IsBusy = false);
                            return;
                        }
                        int newAccountId = response.Id.Value;
                        // The copy takes over the source account's client settings.
                        SaveAssignmentsAndCustomData(newAccountId, assignment, customData,
                            () => ClientSettingsModel.Instance.CloneSettings(new CloneClientSettingsRequest(sourceAccountId, newAccountId), cloned => { }));
                    });
                });
            });
        }

        /// <summary>
        /// After an account is saved: assigns its positions, saves its custom data under its id, then
        /// reloads the list.
        /// </summary>
        private void SaveAssignmentsAndCustomData(int accountId, AccountPositionsAssignment assignment, CustomData[] customData, Action afterSave)
        {
            Action finish = () =>
            {
                if (customData != null && customData.Length > 0)
                {
                    foreach (var data in customData)
                    {
                        data.DomainObjectId = accountId;
                    }
                    CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection { CustomDatas = customData });
                }
                afterSave?.Invoke();
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    IsBusy = false;
                    Refresh();
                });
            };

            if (assignment == null)
            {
                finish();
                return;
            }

            assignment.AccountId = accountId;
            ScopesModel.Instance.RequestAssignAccountPositions(assignment, assigned => finish());
        }

        private bool CanEditMany()
        {
            return !IsBusy && _users.Count > 0;
        }

        /// <summary>
        /// The users mass edit wizard works on copies of the rows; when it finishes, the chosen
        /// options are written to each ticked account and the list is reloaded.
        /// </summary>
        private void EditMany()
        {
            var context = new UserMassEditWizardContext
            {
                Users = _users.Select(u => new UserViewModel(u.GetUser(), u.LastTimeOnline, u.IsOnline)).ToArray(),
                SelectedUserIds = new HashSet<int>(_selectedItems.Select(u => u.Id))
            };

            var usersPage = new UsersWizardViewModel(context);
            var usersView = new UsersPageView();
            usersView.SetViewModel(usersPage);
            var massEditPage = new MassEditViewModel(context, option => context.GetOptionMode(option) == OptionMode.Enable);
            var massEditView = new MassEditView { Model = massEditPage };
            var finishPage = new FinishPageViewModel();
            var finishView = new FinishPageView { ViewModel = finishPage };

            var workflow = new DataWizardWorkflow(new List<WizardPage>
            {
                new WizardPage(usersView, usersPage, Resources.MultiUsersEditSelectionPageViewModel_PageTitle),
                new WizardPage(massEditView, massEditPage, Resources.MultiUsersEditPropertiesPageViewModel_PageTitle),
                new WizardPage(finishView, finishPage, Resources.FinishPageViewModel_PageTitle)
            });

            Wizard.Show(workflow, Resources.MainView_EditManyCommandTooltip, result =>
            {
                if (result != true)
                {
                    return;
                }
                SaveMany(context);
            }, true);
        }

        private void SaveMany(UserMassEditWizardContext context)
        {
            var accounts = context.Users.Where(u => context.SelectedUserIds.Contains(u.Id)).Select(u =>
            {
                var account = u.GetUser().ToEditor();
                bool? isEnabled = GetOption(context, context.SelectedConfigIsEnabled);
                if (isEnabled.HasValue)
                {
                    account.IsEnabled = isEnabled;
                    account.BlockingDescription = isEnabled.Value ? null : context.SelectedConfigBlockingDescription;
                }
                bool? isTemplated = GetOption(context, context.SelectedConfigIsTemplatedUser);
                if (isTemplated.HasValue)
                {
                    account.UserType = isTemplated.Value ? (int)AccountType.Template : (int)AccountType.User;
                }
                bool? isExtended = GetOption(context, context.SelectedConfigIsExtendedFunctionality);
                if (isExtended.HasValue)
                {
                    account.IsExtendedFunctionalityModeEnabled = isExtended;
                }
                return account.Save();
            }).ToArray();

            if (accounts.Length == 0)
            {
                return;
            }

            IsBusy = true;
            int left = accounts.Length;
            foreach (var account in accounts)
            {
                ScopesModel.Instance.RequestUpdateAccount(new SaveAccountRequestV3(account), response =>
                {
                    // The list is reloaded once, after the last reply.
                    if (Interlocked.Decrement(ref left) == 0)
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            IsBusy = false;
                            Refresh();
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Null for "leave unchanged" (or no choice), else whether the option switches the property on.
        /// </summary>
        private static bool? GetOption(UserMassEditWizardContext context, string option)
        {
            OptionMode mode = context.GetOptionMode(option);
            return mode == OptionMode.NotChange ? (bool?)null : mode == OptionMode.Enable;
        }

        private void Delete()
        {
            int currentUserId = GetCurrentUserId();
            // The signed-in account is never deleted from its own list.
            int[] ids = _selectedItems.Where(u => u.Id != currentUserId).Select(u => u.Id).ToArray();
            if (ids.Length == 0)
            {
                return;
            }

            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText, answer =>
            {
                if (answer != true)
                {
                    return;
                }

                IsBusy = true;
                ScopesModel.Instance.RequestDeleteAccounts(ids, deleted =>
                {
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        IsBusy = false;
                        Refresh();
                    });
                });
            },
            MessageButtons.YesNo,
            Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        private static int GetCurrentUserId()
        {
            var session = ScoutServerConnection.Instance.CurrentSession;
            return session == null ? -1 : session.UserId;
        }

        private void RaiseCanExecutesChanged()
        {
            _addCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _refreshCommand.RaiseCanExecuteChanged();
            _cloneUserCommand.RaiseCanExecuteChanged();
            _editManyCommand.RaiseCanExecuteChanged();
        }

        public override bool IsBusy
        {
            get { return base.IsBusy; }
            set { base.IsBusy = value; RaiseCanExecutesChanged(); }
        }
    }
}
