/*
 * Keeps an editable list of administrator accounts for a grid. It loads the accounts through
 * ScopesModel and wraps each one in a UserViewModel that is cached by account id. It exposes
 * refresh, add, delete and edit commands; whether each can run depends on the connection flag, the
 * busy state and which rows are selected. Add, edit and delete each show a dialog, then send a
 * save or delete request built from an AccountExtraDataDto editor. They finish through
 * Refresh(false, ...), which runs their callback on the UI thread, clears IsBusy and re-queries
 * the commands. A full Refresh() instead reloads the list from the service and keeps earlier
 * selections by account id. The signed-in account, held in _currentUserId, is never deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Platform.Library;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.ObjectOperations;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Administrators
{
    public class AdministratorsViewModel : ViewModelBase
    {
        private bool _isConnected;
        /// <summary>
        /// Id of the signed-in account, read only when IsConnected is set to true; it is -1 when
        /// there is no session and keeps its default 0 until the first connection.
        /// </summary>
        private int _currentUserId;

        private readonly DelegateCommand _refreshCommand;
        private readonly DelegateCommand _addUserCommand;
        private readonly DelegateCommand _deleteUserCommand;
        private readonly DelegateCommand _editUserCommand;

        private string _busyTitle;
        private ObservableCollection<UserViewModel> _users;
        private string _fullSearchFilter;

        /// <summary>
        /// One UserViewModel per account id, reused across reloads. The same instance, with its
        /// AdditionalData and selection, therefore survives a refresh. No shown code removes an
        /// entry, even after an account is deleted.
        /// </summary>
        private readonly Dictionary<Int32, UserViewModel> _cache;

        public AdministratorsViewModel()
        {
            _cache = new Dictionary<Int32, UserViewModel>();

            _refreshCommand = new DelegateCommand(Refresh, CanRefresh);
            _addUserCommand = new DelegateCommand(AddUser, CanAddUser);
            _deleteUserCommand = new DelegateCommand(DeleteUser, CanDeleteUser);
            _editUserCommand = new DelegateCommand(EditUser, CanEditUser);

            // Set through the property after the commands exist, because the setter calls
            // RaiseCanExecutesChanged on the command fields, which would still be null if this ran
            // earlier.
            this.Users = new ObservableCollection<UserViewModel>();
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;

                // Setting the flag to false leaves _currentUserId at its last value.
                if (_isConnected)
                {
                    var session = ScoutServerConnection.Instance.CurrentSession;
                    _currentUserId = session == null ? -1 : session.UserId;
                }

                RaisePropertyChanged("IsConnected");

                // Every CanX method except CanRefresh reads IsConnected, so all four commands are
                // re-queried.
                RaiseCanExecutesChanged();
            }
        }

        private void RaiseCanExecutesChanged()
        {
            _refreshCommand.RaiseCanExecuteChanged();
            _addUserCommand.RaiseCanExecuteChanged();
            _deleteUserCommand.RaiseCanExecuteChanged();
            _editUserCommand.RaiseCanExecuteChanged();
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        public ICommand AddUserCommand
        {
            get { return _addUserCommand; }
        }

        public ICommand DeleteUserCommand
        {
            get { return _deleteUserCommand; }
        }

        public ICommand EditUserCommand
        {
            get { return _editUserCommand; }
        }

        public string BusyTitle
        {
            get { return _busyTitle; }
            set { _busyTitle = value; RaisePropertyChanged("BusyTitle"); }
        }

        public ObservableCollection<UserViewModel> Users
        {
            get { return _users; }
            // CanDeleteUser and CanEditUser count selected rows in this collection, so replacing
            // it must re-query the commands.
            set { _users = value; RaisePropertyChanged("Users"); RaiseCanExecutesChanged(); }
        }
        
        public string FullSearchText
        {
            get { return _fullSearchFilter; }
            set { _fullSearchFilter = value; RaisePropertyChanged("FullSearchText"); }
        }

        /// <summary>
        /// Refresh paths call RaiseCanExecutesChanged after clearing IsBusy, which is how this
        /// result gets re-read.
        /// </summary>
        private bool CanRefresh()
        {
            return !IsBusy;
        }

        private void AddUser()
        {
            // A new account starts enabled, and its enable switch can be changed; editing one's
            // own account turns the switch off.
            var viewModel = new EditAdminViewModel { IsEnabled = true, IsEnabledEnabled = true };

            DialogHelper.ShowWindow(new EditAdminView { Model = viewModel },
                viewModel,
                dialogResult =>
                {
                    // dialogResult is a bool?; false or null (cancelled or closed) leaves
                    // everything unchanged.
                    if (dialogResult != true)
                        return;

                    var admin = viewModel.GetAdmin();

                    // An empty name falls back to the login, e.g. Name "" with Login "admin2"
                    // gives Name "admin2".
                    var username = !string.IsNullOrEmpty(admin.Name) 
                        ? admin.Name 
                        : admin.Login;

                    // Kept locally with AccountId still 0, and used after the server replies to
                    // build the new grid row.
                    var account = new AccountDto
                    {
                        CreationDate = DateTimeHelper.Now,
                        Description = admin.Description,
                        IsEnabled = admin.IsEnabled,
                        Login = admin.Login,
                        Name = username,
                        Password = admin.Password,
                        AccountType = AccountType.User,
                        CompanyId = 1
                    };

                    var additionalInfo = viewModel.GetAccountInfoDto();

                    BusyTitle = Resources.UsersView_BusyIndicatorSaving;
                    IsBusy = true;

                    // For a new account the id passed here is still 0, because the server has not
                    // assigned one yet.
                    var extraData = new AccountExtraDataDto(account.AccountId, new PropertyContainer());
                    
                    var extraDataEditor = extraData.ToEditor();
                    extraDataEditor.Login = admin.Login;
                    extraDataEditor.Password = admin.Password;
                    extraDataEditor.Description = admin.Description;
                    extraDataEditor.CreationDate = DateTimeHelper.Now;
                    extraDataEditor.IsEnabled = admin.IsEnabled;
                    extraDataEditor.Name = username;
                    extraDataEditor.UserType = 1;
                    extraDataEditor.CompanyId = 1;
                    extraDataEditor.IsExtendedFunctionalityModeEnabled = true;
                    extraDataEditor.BlockingDescription = additionalInfo?.BlockingDescription;
                    extraDataEditor.PhoneNumber = additionalInfo?.PhoneNumber;
                    extraDataEditor.TelegramUsername = additionalInfo?.TelegramUsername;

                    // The result of Save replaces extraData, and it is this result that goes into
                    // the create request.
                    extraData = extraDataEditor.Save();

                    //Send request
                    ScopesModel.Instance.RequestCreateAccount(new SaveAccountRequestV3(extraData),
                        accountId =>
                        {
                            // Refresh(false) does not reload from the service. It runs this
                            // callback on the UI thread, then clears IsBusy and re-queries the
                            // commands.
                            Refresh(false, () =>
                            {
                                // A null response or an id of 0 or less counts as a failure, so no
                                // row is added. IsBusy is still cleared afterwards by Refresh.
                                if (accountId == null || !accountId.Id.HasValue || accountId.Id.Value <= 0)
                                    return;

                                account.AccountId = accountId.Id.Value;
                                // The row is added locally instead of reloading; CreateItems also
                                // caches the row and subscribes to its PropertyChanged.
                                this.Users.Add(this.CreateItems(account));

                                // Clears every selection so that only the new row ends up
                                // selected.
                                foreach (var u in this.Users)
                                    u.IsSelected = false;

                                var item = this.GetUser(accountId.Id.Value);
                                if (item != null)
                                    item.IsSelected = true;
                            });
                        });
                });
        }

        private bool CanAddUser()
        {
            return IsConnected;
        }

        private void DeleteUser()
        {
            // When the signed-in account is among the selected rows, a warning is shown first.
            // SurePerformDelete is passed as that dialog's callback, so the remaining rows are
            // deleted only if the dialog reports true.
            if (this.Users.Count(a => a.GetId() == _currentUserId && a.IsSelected) > 0)
            {
                DialogHelper.ShowQuestion(Resources.AdminCannotDeleteHimselfWarningText,
                                               SurePerformDelete,
                                               MessageButtons.Ok,
                                               Resources.AdminCannotDeleteHimselfWarningTitle);
            }
            else
            {
                SurePerformDelete(true);
            }
        }

        /// <summary>
        /// The default of true lets the method be called directly when no warning was needed.
        /// </summary>
        private void SurePerformDelete(Boolean? result = true)
        {
            if (result != true)
                return;

            // The signed-in account is dropped from the set: with ids 3, 5 and 7 selected while
            // signed in as 5, only 3 and 7 are deleted.
            var selectedAccounts = this.Users
                .Where(a => a.GetId() != _currentUserId && a.IsSelected)
                .ToArray();

            // If only the signed-in account was selected, nothing is left to delete and no
            // confirmation is shown.
            if (selectedAccounts.Length == 0)
                return;

            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText, b =>
            {
                if (b != true)
                    return;

                BusyTitle = Resources.UsersView_BusyIndicatorSaving;
                IsBusy = true;

                // The request starts on a worker task. Its completion goes through Refresh(false),
                // whose BeginInvokeInUiThread moves the changes to Users back onto the UI thread.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    var ids = selectedAccounts.Select(u => u.GetId()).ToArray();

                    ScopesModel.Instance.RequestDeleteAccounts(ids, deleted =>
                    {
                        //Refresh users grid
                        Refresh(false, () =>
                        {
                            // On failure the rows stay in the list, but IsBusy is still cleared.
                            if (deleted == null || !deleted.Result)
                                return;

                            foreach (var u in selectedAccounts)
                            {
                                // Unsubscribes the row, though the instance stays in _cache.
                                u.PropertyChanged -= OnUserPropertyChanged;

                                // IndexOf compares references, so a row that is no longer in the
                                // current Users collection is skipped.
                                var matchingUser = this.Users.IndexOf(u);
                                if (matchingUser < 0)
                                    continue;

                                this.Users.RemoveAt(matchingUser);
                            }
                        });
                    });
                });
            },
            MessageButtons.YesNo,
            Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Uses the same filter as SurePerformDelete, so selecting only your own account disables
        /// the command.
        /// </summary>
        private bool CanDeleteUser()
        {
            return IsConnected &&
                this.Users.Count(a => a.GetId() != _currentUserId && a.IsSelected) > 0;
        }

        private void EditUser()
        {
            // CanEditUser allows exactly one selected row, so the first selected row is that row.
            var selectedUser = this.Users.FirstOrDefault(u => u.IsSelected);
            if (selectedUser == null)
            {
                return;
            }

            // Busy only while the additional info loads; the callback clears it before opening the
            // dialog.
            BusyTitle = Resources.UsersView_BusyIndicatorLoading;
            IsBusy = true;

            GetAccountAdditionalInfo(selectedUser, additionalInfo =>
            {
                IsBusy = false;

                // Users cannot change the enabled flag of their own account.
                var viewModel = new EditAdminViewModel(selectedUser.Account, additionalInfo)
                      {
                          IsEnabledEnabled = !(_currentUserId == selectedUser.GetId())
                      };

                DialogHelper.ShowWindow(new EditAdminView { Model = viewModel },
                    viewModel,
                    dialogResult =>
                    {
                        if (dialogResult != true)
                            return;

                        var admin = viewModel.GetAdmin();

                        var accountInfo = viewModel.GetAccountInfoDto();

                        var username = !string.IsNullOrEmpty(admin.Name)
                            ? admin.Name
                            : admin.Login;

                        // Keeps the existing id and creation date; the other fields come from the
                        // dialog.
                        var account = new AccountDto
                        {
                            AccountId = selectedUser.GetId(),
                            CreationDate = selectedUser.Account.CreationDate,
                            Description = admin.Description,
                            IsEnabled = admin.IsEnabled,
                            Login = admin.Login,
                            Name = username,
                            Password = admin.Password,
                            AccountType = AccountType.User,
                            CompanyId = 1
                        };

                        this.BusyTitle = Resources.UsersView_BusyIndicatorSaving;
                        this.IsBusy = true;

                        var extraData = new AccountExtraDataDto(account.AccountId, new PropertyContainer());
                        var extraDataEditor = extraData.ToEditor();
                        extraDataEditor.Login = admin.Login;
                        extraDataEditor.Password = admin.Password;
                        extraDataEditor.Description = admin.Description;
                        extraDataEditor.CreationDate = selectedUser.Account.CreationDate;
                        extraDataEditor.IsEnabled = admin.IsEnabled;
                        extraDataEditor.Name = username;
                        extraDataEditor.UserType = 1;
                        extraDataEditor.CompanyId = 1;
                        extraDataEditor.IsExtendedFunctionalityModeEnabled = true;
                        extraDataEditor.BlockingDescription = accountInfo?.BlockingDescription;
                        extraDataEditor.PhoneNumber = accountInfo?.PhoneNumber;
                        extraDataEditor.TelegramUsername = accountInfo?.TelegramUsername;

                        extraData = extraDataEditor.Save();

                        ScopesModel.Instance.RequestUpdateAccount(new SaveAccountRequestV3(extraData), updated =>
                        {
                            //Refresh users grid
                            Refresh(false, () =>
                            {
                                if (updated == null || !updated.Result)
                                    return;

                                // Looked up again by id, since the rows in Users may have been
                                // replaced while the request ran.
                                selectedUser = GetUser(account.AccountId);
                                if (selectedUser != null)
                                {
                                    // Updates the cached instance in place, which is the same
                                    // object shown in Users, so the return value is not needed.
                                    CreateItems(account);
                                    // Clearing the cached additional info makes the next edit
                                    // fetch the phone, Telegram and blocking fields from the
                                    // server again.
                                    selectedUser.AdditionalData = null;
                                }
                            });
                        });
                    });
            });
        }

        /// <summary>
        /// Loads the additional account info lazily, once per UserViewModel, and reuses it until it
        /// is cleared.
        /// </summary>
        private void GetAccountAdditionalInfo(UserViewModel user, Action<AccountAdditionalInfoDto> callback)
        {
            // Without a callback nothing is requested at all.
            if (callback == null)
                return;

            if (user == null)
            {
                callback(null);
                return;
            }

            var additionalInfo = user.AdditionalData;
            if (additionalInfo == null)
            {
                // The reply is stored even when it is null, so a null reply causes a new request
                // the next time.
                ScopesModel.Instance.RequestGetAdditionalAccountDto((ObjectIdRequest)user.GetId(), info =>
                {
                    user.AdditionalData = info;
                    callback(info);
                });
            }
            else
                callback(additionalInfo);
        }

        private bool CanEditUser()
        {
            return IsConnected &&
                this.Users.Count(u => u.IsSelected) == 1;
        }

        /// <summary>
        /// Returns the cached row for the account id, creating it on first use, and copies the
        /// account's fields onto it.
        /// </summary>
        private UserViewModel CreateItems(AccountDto a, Boolean? isSelected = null)
        {
            if (a == null)
                return null;

            if (!_cache.ContainsKey(a.AccountId))
            {
                var userItem = new UserViewModel();

                // The isSelected value only applies to a newly created row; a cached row keeps its
                // own IsSelected.
                if (isSelected == true)
                    userItem.IsSelected = true;

                // Removing the handler before adding it keeps at most one subscription per row.
                userItem.PropertyChanged -= OnUserPropertyChanged;
                userItem.PropertyChanged += OnUserPropertyChanged;

                _cache[a.AccountId] = userItem;
            }

            var user = _cache[a.AccountId];

            // Fields are overwritten on every call, so data from a reload or an edit replaces the
            // old values.
            user.Account = a;
            user.CreationDateTime = a.CreationDate;
            user.Description = a.Description;
            user.IsEnabled = a.IsEnabled;
            user.Login = a.Login;
            user.Name = a.Name;
            user.SetId(a.AccountId);

            return user;
        }

        /// <summary>
        /// Turns a row's selection change into an "IsSelected" change notification on this view
        /// model.
        /// </summary>
        private void OnUserPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                RaisePropertyChanged("IsSelected");
            }
        }
        
        public void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// When loading is false there is no service call and no change to the busy title. When it
        /// is true, the busy indicator is shown and the list is reloaded from the service.
        /// </summary>
        private void Refresh(Boolean loading, Action callback = null)
        {
            if (!loading)
            {
                RefreshInternal(false, () =>
                {
                    if (callback != null)
                        callback();

                    IsBusy = false;

                    RaiseCanExecutesChanged();
                });
                return;
            }

            IsBusy = true;
            BusyTitle = Resources.UsersView_BusyIndicatorLoading;

            // The catch only sees exceptions thrown while the request is started. Errors inside
            // the continuation happen later and are not caught here.
            try
            {
                RefreshInternal(true, () =>
                {
                    IsBusy = false;
                    RaiseCanExecutesChanged();
                });
            }
            catch (Exception ex)
            {
                IsBusy = false;

                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        private void RefreshInternal(Boolean useService, Action loadedCallback)
        {
            if (!useService)
            {
                // The callback and the "Users" notification are queued on the UI thread.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (loadedCallback != null)
                        loadedCallback();

                    RaisePropertyChanged("Users");
                });
                return;
            }

            ScopesModel.Instance.RequestGetAdministrators()
                .ContinueWithUi(response =>
                {
                    // A null response is treated as an empty list, which empties Users.
                    var accounts = response?.Accounts ?? new AccountDto[0];
                    var currentAccounts = this.Users ?? new ObservableCollection<UserViewModel>();

                    foreach (var currentAccount in currentAccounts)
                    {
                        if (currentAccount == null)
                            continue;

                        // Every old row is unsubscribed; CreateItems subscribes again only rows
                        // whose accounts are still returned.
                        currentAccount.PropertyChanged -= OnUserPropertyChanged;
                    }

                    // Selection is remembered by account id so that it can be restored on the
                    // rebuilt rows.
                    var selectedIds = new HashSet<Int32>(from u in currentAccounts
                                                         where u != null && u.IsSelected && u.Account != null
                                                         select u.GetId());

                    var accountItems = new ObservableCollection<UserViewModel>();

                    foreach (var a in accounts)
                    {
                        if (a == null)
                            continue;

                        var item = this.CreateItems(a, selectedIds.Contains(a.AccountId));
                        if (item == null || item.Account == null)
                            continue;

                        accountItems.Add(item);
                    }

                    // The setter raises the notification and re-queries the commands; the
                    // notification is raised again at the end, after the callback.
                    Users = accountItems;
                    RaisePropertyChanged("IsSelected");

                    if (loadedCallback != null)
                        loadedCallback();

                    RaisePropertyChanged("Users");
                    RaiseCanExecutesChanged();
                });
        }

        /// <summary>
        /// Returns null when no row has that account id.
        /// </summary>
        private UserViewModel GetUser(int accountId)
        {
            return this.Users.FirstOrDefault(user => user.GetId() == accountId);
        }
        
        #region Grid settings

        /// <summary>
        /// Copies the grid's selection changes into each row's IsSelected, then re-queries the
        /// commands that depend on the selection.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems.Cast<UserViewModel>())
                {
                    item.IsSelected = false;
                }
            }

            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems.Cast<UserViewModel>())
                {
                    item.IsSelected = true;
                }
            }
            
            RaiseCanExecutesChanged();
        }

        /// <summary>
        /// Returns a new list, so later changes to Users do not affect it.
        /// </summary>
        public List<UserViewModel> GetSelectedUsers()
        {
            return this.Users.Where(u => u.IsSelected).ToList();
        }

        public void ResetSelection()
        {
            // Each change reaches OnUserPropertyChanged for rows that are subscribed.
            foreach (var user in this.Users)
            {
                user.IsSelected = false;
            }
        }

        #endregion
    }
}
