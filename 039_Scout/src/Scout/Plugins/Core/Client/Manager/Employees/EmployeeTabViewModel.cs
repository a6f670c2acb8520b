/*
 * Backs a tab that lists employee groups and their drivers for the current scope. It loads them
 * through DriversModel and lets the user add, edit, delete, share and export them. All visible
 * data lives in one GroupsSearchState object held in _state: the full group list, the filtered
 * list, the search text and a cancellation source. Every change builds a new state and assigns it
 * through State, which cancels the replaced state's source and re-evaluates all commands. Command
 * handlers open a dialog or wizard, send requests, then use RequestCurrentDriverTokens and
 * ApplyGroups to patch the group list and restore the selection. Full-text search keeps groups
 * whose name matches, or filtered copies of groups with matching drivers, loading unloaded groups
 * in bulk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.DriverTokens;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Features;
using Scout.Plugins.Core.Client.Manager.Employees.Wrappers;
using Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Client.Manager.Employees.DeleteQuestions;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Employees
{
    /// <summary>
    /// Implements the scope-tab contracts for busy reporting, connection changes, scope switching
    /// and synchronous and asynchronous full-text search, so the hosting tab can drive it through
    /// those interfaces alone.
    /// </summary>
    public class EmployeeTabViewModel : ViewModelBase, IScopeTabViewModel, IScopeTabUsesConnection, IScopeTabCanBeBusy, IScopeTabSupportsSearch, IScopeTabSupportsSearchAsync
    {
        #region Private fields
        /// <summary>
        /// Stored only by IScopeTabViewModel.SetCurrentScope. Methods copy it into a local before
        /// testing it, so each check and the request built from it use the same snapshot.
        /// </summary>
        private IScopeInfo _currentScope;
        /// <summary>
        /// Derived from SelectedItem: the group itself when a group is selected, the driver's
        /// DriversGroup when a driver is selected, null when nothing is. Add, edit, delete and
        /// share use it as their target group.
        /// </summary>
        private DriversGroupViewModel _selectedGroup;
        #region BusyState
        /// <summary>
        /// Called each time the binding wizard or a group editor opens, so every dialog receives
        /// the scope list as it stands at that moment.
        /// </summary>
        private readonly Func<ScopeDto[]> _getScopes;
        /// <summary>
        /// Starts not busy but already carries a title, so BusyTitle is never null before the first
        /// busy change.
        /// </summary>
        private ScopeTabBusyState _busyState = new ScopeTabBusyState(false, Resources.UnitsModule_UnitsBusyIndicatorLoading);
        #endregion //BusyState
        private bool _isConnected;
        /// <summary>
        /// IsEditable exposes the inverse of this flag. Most commands require it to be false.
        /// </summary>
        private bool _isReadonly;
        /// <summary>
        /// Holds a DriversGroupViewModel, a DriverViewModel, null or any other object. Only the
        /// first three change _selectedGroup.
        /// </summary>
        private object _selectedItem;
        /// <summary>
        /// Never mutated, only replaced by a new GroupsSearchState. Being volatile, a read on any
        /// thread sees the latest reference assigned through State.
        /// </summary>
        private volatile GroupsSearchState _state;
        private DelegateCommand _cmdAdd;
        private DelegateCommand _cmdAddGroup;
        private DelegateCommand _cmdDelete;
        private DelegateCommand _cmdEdit;
        private DelegateCommand _cmdRefresh;
        private DelegateCommand _cmdShare;
        private DelegateCommand _cmdExportToExcel;
        /// <summary>
        /// Copied from the last server load of groups. AddGroupCommand stays disabled until a load
        /// reports that groups may be added.
        /// </summary>
        private bool _canAddGroups;
        #endregion //Private fields

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmployeeTabViewModel(Func<ScopeDto[]> getScopes)
        {
            // The initial state has empty lists, empty text and no search running, so Items and
            // FilteredItems are non-null before the first load.
            _getScopes = getScopes;
            _state = new GroupsSearchState(new DriversGroupViewModel[0], new DriversGroupViewModel[0], string.Empty, new CancellationTokenSource(), false);
            // All seven commands are created here before any setter can call UpdateButtons, which
            // calls RaiseCanExecuteChanged on each of them without a null check.
            AddCommand = new DelegateCommand(AddCommand_Executed, AddCommand_CanExecute);
            AddGroupCommand = new DelegateCommand(AddGroupCommand_Executed, AddGroupCommand_CanExecute);
            DeleteCommand = new DelegateCommand(DeleteCommand_Executed, DeleteCommand_CanExecute);
            EditCommand = new DelegateCommand(EditCommand_Executed, EditCommand_CanExecute);
            RefreshCommand = new DelegateCommand(Refresh, RefreshCommand_CanExecute);
            ShareCommand = new DelegateCommand(ShareCommand_Executed, ShareCommand_CanExecute);
            ExportToExcelCommand = new DelegateCommand(ExportToExcelCommand_Executed, ExportToExcelCommand_CanExecute);
        }
        #endregion //Constructors

        #region Public properties
        #region BusyState

        public string BusyTitle => _busyState.BusyTitle;

        public override bool IsBusy => _busyState.IsBusy;

        /// <summary>
        /// True while the current state's search has not yet produced its filtered list.
        /// ApplyGroups and SetFullTextSearchAsync set it for the interim state.
        /// </summary>
        public bool IsSearchBusy => _state.IsSearching;

        /// <summary>
        /// Assigning always raises notifications and BusyChanged, even when the new value equals
        /// the old one, because the setter does not compare values.
        /// </summary>
        public ScopeTabBusyState BusyState
        {
            get { return _busyState; }
            private set
            {
                // The field is stored before notifications fire, so handlers reading BusyTitle or
                // IsBusy see the new value. Commands are then re-evaluated, since several
                // CanExecute checks test IsBusy.
                _busyState = value;
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(7084));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(5088));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(5104));
                UpdateButtons();
                OnBusyChanged(value);
            }
        }

        ScopeTabBusyState IScopeTabCanBeBusy.BusyState => BusyState;

        /// <summary>
        /// Raised after every BusyState assignment with the new state as its argument.
        /// </summary>
        public event EventHandler<ScopeTabBusyState> BusyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBusyChanged(ScopeTabBusyState busyState)
        {
            BusyChanged?.Invoke(this, busyState);
        }
        #endregion //BusyState

        /// <summary>
        /// Unlike IsReadOnly, this setter notifies and re-evaluates commands even when the value
        /// does not change.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(5126));
                UpdateButtons();
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadonly; }
            set
            {
                // Returns early on an unchanged value, so repeated assignments raise no
                // notifications and leave commands alone.
                if (_isReadonly == value)
                {
                    return;
                }

                _isReadonly = value;
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(7106));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6774));
                UpdateButtons();
            }
        }

        public bool IsEditable => !_isReadonly;

        /// <summary>
        /// Example of the mapping: selecting a driver whose DriversGroup is G sets _selectedGroup
        /// to G. Selecting null clears it. Selecting an object that is neither a group nor a driver
        /// leaves the previous group in place.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                if (_selectedItem != null)
                {
                    if (_selectedItem is DriversGroupViewModel)
                    {
                        _selectedGroup = _selectedItem as DriversGroupViewModel;
                    }
                    else
                    {
                        var driver = _selectedItem as DriverViewModel;
                        if (driver != null)
                        {
                            _selectedGroup = driver.DriversGroup;
                        }
                    }
                }
                else
                {
                    _selectedGroup = null;
                }

                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(28054));
                UpdateButtons();
            }
        }

        /// <summary>
        /// Private so that every state replacement passes through the cancellation and notification
        /// logic below.
        /// </summary>
        private GroupsSearchState State
        {
            get { return _state; }
            set
            {
                var oldState = _state;
                _state = value;
                // Cancels the replaced state's source unless it was already cancelled. A pending
                // search or export tied to that state then sees cancellation and stops or discards
                // its result.
                if (oldState != null && !oldState.GetCancellationSource().IsCancellationRequested)
                {
                    try
                    {
                        // Passing false lets every registered callback run before any of their
                        // exceptions surface as one AggregateException. That exception is handed
                        // to ExceptionPolicy here, so the new state stays in place.
                        oldState.GetCancellationSource().Cancel(false);
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance.HandleException(exception);
                    }
                }

                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(7160));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(35086));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(105398));
                UpdateButtons();
            }
        }

        /// <summary>
        /// The complete group list of the current state, whatever the search text is.
        /// ExportToExcel's CanExecute checks this list, not the filtered one.
        /// </summary>
        public IReadOnlyList<DriversGroupViewModel> Items => _state.GetGroups();

        /// <summary>
        /// What the current search kept. It equals Items when the text is empty, and holds the
        /// unfiltered base list while a search is still running.
        /// </summary>
        public IReadOnlyList<DriversGroupViewModel> FilteredItems => _state.GetFilteredGroups();

        public DelegateCommand AddCommand
        {
            get { return _cmdAdd; }
            private set { _cmdAdd = value; }
        }

        public DelegateCommand AddGroupCommand
        {
            get { return _cmdAddGroup; }
            private set { _cmdAddGroup = value; }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _cmdDelete; }
            private set { _cmdDelete = value; }
        }

        public DelegateCommand EditCommand
        {
            get { return _cmdEdit; }
            private set { _cmdEdit = value; }
        }

        public DelegateCommand ShareCommand
        {
            get { return _cmdShare; }
            private set { _cmdShare = value; }
        }

        public DelegateCommand RefreshCommand
        {
            get { return _cmdRefresh; }
            private set { _cmdRefresh = value; }
        }

        public DelegateCommand ExportToExcelCommand
        {
            get { return _cmdExportToExcel; }
            private set { _cmdExportToExcel = value; }
        }
        #endregion //Public properties

        #region Commands

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ExportToExcelCommand_CanExecute()
        {
            // Enabled when Items has at least one group. Busy and connection state are not checked
            // here.
            return Items != null && Items.Count > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExportToExcelCommand_Executed()
        {
            try
            {
                var saveFileDialog = new SaveFileDialog
                {
                    FileName = Resources.EmployeeTabViewModel_ExportToExcel_FileName,
                    DefaultExt = Resources.EmployeeTabViewModel_ExportToExcel_DefaultExt,
                    Filter = Resources.EmployeeTabViewModel_ExportToExcel_TableFiles
                };

                var showResult = saveFileDialog.ShowDialog();
                // ShowDialog returns a nullable bool; both false and null count as cancellation,
                // and nothing is written.
                if (showResult != true)
                {
                    return;
                }

                // Busy is raised only after a file name was chosen. The finally block clears it
                // again on every path, including the cancelled one above.
                BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

                // Exports the filtered groups, so only what the search currently shows ends up in
                // the file.
                var driversGroupViewModels = State.GetFilteredGroups();
                var groupsById = new Dictionary<int, DriversGroupViewModel>();
                var drivers = new List<DriverViewModel>();

                foreach (var driversGroupViewModel in driversGroupViewModels)
                {
                    // Keyed by group Id. If two filtered groups share an Id, the later one wins
                    // for bulk loading, while both are still exported.
                    groupsById[driversGroupViewModel.Id] = driversGroupViewModel;
                    drivers.AddRange(driversGroupViewModel.Drivers);
                }

                // The filtered groups are loaded in bulk before any tokens are collected. The
                // driver list is rebuilt from Drivers after this call, so drivers of groups loaded
                // here are included in the token lookup.
                await DriversGroupViewModel.LoadMassAsync(groupsById, CancellationToken.None);
                drivers = driversGroupViewModels.Where(group => group?.Drivers != null).SelectMany(group => group.Drivers).ToList();

                // Only drivers whose tokens have never been fetched are requested. Cached token
                // lists from earlier edits are reused.
                var driversWithoutTokens = drivers.Where(model => model.DriverTokens == null).Select(model => model.Driver).ToArray();

                // Reading task.Result inside the continuation rethrows a failed request. Awaiting
                // the continuation then passes that error on to the catch block below.
                await DriversModel.Instance.RequestDriversTokens(driversWithoutTokens).ContinueWith(task =>
                {
                    Dictionary<int, List<DriverTokenDto>> result = task.Result;

                    if (result == null)
                    {
                        return;
                    }

                    foreach (var driverViewModel in drivers)
                    {
                        List<DriverTokenDto> items;
                        // Drivers missing from the result keep null tokens, which leaves their
                        // token cell unwritten.
                        if (driverViewModel != null && result.TryGetValue(driverViewModel.Id, out items))
                        {
                            driverViewModel.DriverTokens = items;
                        }
                    }
                });

                // Writing runs on the thread pool. File.Create creates the chosen file or
                // overwrites an existing one.
                await Task.Run(() =>
                {
                    using (var fileStream = File.Create(saveFileDialog.FileName))
                    {
                        // Row 0 holds 17 headers in columns 0 to 16. Each driver then takes one
                        // row starting at row 1, with columns in the same order as the headers.
                        var writer = new ExcelWriter(fileStream);
                        writer.BeginWrite();
                        writer.WriteCell(0, 0, Resources.EmployeeTabViewModel_ExcelColumnName_GroupName);
                        writer.WriteCell(0, 1, Resources.EmployeeTabViewModel_ExcelColumnName_LastName);
                        writer.WriteCell(0, 2, Resources.EmployeeTabViewModel_ExcelColumnName_FirstName);
                        writer.WriteCell(0, 3, Resources.EmployeeTabViewModel_ExcelColumnName_PatronicName);
                        writer.WriteCell(0, 4, Resources.EmployeeTabViewModel_ExcelColumnName_Tokens);
                        writer.WriteCell(0, 5, Resources.EmployeeTabViewModel_ExcelColumnName_DateOfBirth);
                        writer.WriteCell(0, 6, Resources.EmployeeTabViewModel_ExportToExcel_MainPhoneNumber);
                        writer.WriteCell(0, 7, Resources.EmployeeTabViewModel_ExcelColumnName_AdditionalPhoneNumber);
                        writer.WriteCell(0, 8, Resources.EmployeeTabViewModel_ExcelColumnName_PassportData);
                        writer.WriteCell(0, 9, Resources.EmployeeTabViewModel_ExcelColumnName_Address);
                        writer.WriteCell(0, 10, Resources.EmployeeTabViewModel_ExcelColumnName_Email);
                        writer.WriteCell(0, 11, Resources.EmployeeTabViewModel_ExcelColumnName_Position);
                        writer.WriteCell(0, 12, Resources.EmployeeTabViewModel_ExcelColumnName_TeamName);
                        writer.WriteCell(0, 13, Resources.EmployeeTabViewModel_ExcelColumnName_DrivingLicenseNumber);
                        writer.WriteCell(0, 14, Resources.EmployeeTabViewModel_ExcelColumnName_TableNumber);
                        writer.WriteCell(0, 15, Resources.EmployeeTabViewModel_ExcelColumnName_Class);
                        writer.WriteCell(0, 16, Resources.EmployeeTabViewModel_ExcelColumnName_Category);

                        var row = 1;

                        foreach (var driversGroupViewModel in driversGroupViewModels)
                        {
                            // A group whose Drivers is null is skipped entirely and produces no
                            // row, not even its name.
                            if (driversGroupViewModel?.Drivers == null)
                                continue;

                            // A group that reports not loaded is loaded before its drivers are
                            // enumerated.
                            if (!driversGroupViewModel.Loaded)
                            {
                                driversGroupViewModel.Load();
                            }

                            foreach (DriverViewModel driver in driversGroupViewModel.Drivers)
                            {
                                if (driver == null)
                                    continue;
                                writer.WriteCell(row, 0, driversGroupViewModel.Name ?? "");
                                writer.WriteCell(row, 1, driver.LastName ?? "");
                                writer.WriteCell(row, 2, driver.FirstName ?? "");
                                writer.WriteCell(row, 3, driver.PatronimicName ?? "");

                                // Blank and null token data are dropped before joining. Example:
                                // tokens "A1", "" and "B2" give "A1, B2".
                                var tokens = driver.DriverTokens?.Select(dto => dto?.Data).Where(s => !string.IsNullOrWhiteSpace(s));
                                if (tokens != null)
                                {
                                    writer.WriteCell(row, 4, string.Join(", ", tokens));
                                }

                                // The date uses the current culture's short date pattern, so the
                                // cell text depends on the machine's regional settings.
                                writer.WriteCell(row, 5, driver.DateOfBirth?.ToShortDateString() ?? "");
                                writer.WriteCell(row, 6, driver.MainPhoneNumber ?? "");
                                writer.WriteCell(row, 7, driver.AdditionalPhoneNumber ?? "");
                                writer.WriteCell(row, 8, driver.PassportData ?? "");
                                writer.WriteCell(row, 9, driver.Address ?? "");
                                writer.WriteCell(row, 10, driver.Email ?? "");
                                writer.WriteCell(row, 11, driver.Position ?? "");
                                writer.WriteCell(row, 12, driver.TeamName ?? "");
                                writer.WriteCell(row, 13, driver.DrivingLicenseNumber ?? "");
                                writer.WriteCell(row, 14, driver.EmployeeNumber ?? "");
                                writer.WriteCell(row, 15, driver.Class?.Name ?? "");
                                // The enum's default value is written as an empty cell. Any other
                                // category is written by its enum name.
                                writer.WriteCell(row, 16, driver.Category != default(DriverCategory) ? driver.Category.ToString() : "");

                                row++;
                            }
                        }

                        writer.EndWrite();
                    }
                });

                // Keeps the full group list and searching flag but clears the search text. The
                // filtered list becomes the exported groups, taken from groupsById in its key
                // order.
                State = new GroupsSearchState(State.GetGroups(), groupsById.Values.ToArray(), string.Empty, new CancellationTokenSource(), State.IsSearching);
            }
            catch (Exception error)
            {
                // The user sees only a generic message with no exception attached. The details go
                // to the exception log.
                DialogHelper.ShowAlertMessage(ErrorLevel.Error, Resources.DriverTabViewModel_ExportToExcel_Error,
                    exception: null);

                LogManager.ExceptionLog.ErrorException(error);
            }
            finally
            {
                // Also runs after a cancelled save dialog, so BusyChanged fires with a not-busy
                // state in that case too.
                BusyState = new ScopeTabBusyState(false, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RefreshCommand_CanExecute()
        {
            // Refresh is blocked only while busy. Neither connection nor scope is required.
            return !IsBusy;
        }

        /// <summary>
        /// Sharing needs a selected driver with a DTO, a parent group whose own Role is at least
        /// Delete, and a non-position scope, besides being idle, editable and connected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShareCommand_CanExecute()
        {
            var currentScope = _currentScope;
            var selectedDriver = _selectedItem as DriverViewModel;
            var parentDriversGroup = _selectedGroup;
            return !IsBusy && IsEditable && IsConnected && selectedDriver != null
                   && (selectedDriver.Driver != null) && parentDriversGroup != null && parentDriversGroup.Role >= PositionRole.Delete && currentScope != null && !currentScope.IsPosition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShareCommand_Executed()
        {
            var selectedItem = _selectedItem as DriverViewModel;
            if (selectedItem == null)
                return;
            var selectedDriver = selectedItem.Driver;
            if (selectedDriver == null)
                return;

            BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);
            RequestDriverAvailableUnits(selectedItem, driverUnitIds =>
            {
                BusyState = new ScopeTabBusyState(false, null);

                var context = new EmployeeBindingWizardContext();

                var currentScope = _currentScope;
                // A position scope is never preselected. The wizard then starts without a selected
                // scope.
                if (currentScope != null && !currentScope.IsPosition)
                {
                    context.SelectedScopeId = currentScope.Id;
                }

                context.Scopes = _getScopes();

                context.DriverId = selectedDriver.Id;
                // The units already bound to the driver seed the wizard, so the binding page
                // starts from the current assignment.
                context.AddedUnitsIds = driverUnitIds;

                var welcomePageViewModel = new EmployeeBindingWelcomePageViewModel(context);
                var finishPageViewModel = new EmployeeBindingFinishPageViewModel(context);
                var bindingPageViewModel = new EmployeeBindingPageViewModel(context);

                var wizardPages = new List<WizardPage> {
                    new WizardPage(new EmployeeBindingWelcomePageView { ViewModel = welcomePageViewModel }, welcomePageViewModel, Resources.WizardExtension_step1),
                    new WizardPage(new EmployeeBindingPageView { ViewModel = bindingPageViewModel }, bindingPageViewModel, Resources.WizardExtension_step2),
                    new WizardPage(new EmployeeBindingFinishPageView { ViewModel = finishPageViewModel }, finishPageViewModel, Resources.WizardExtension_step3)
                };

                // Only a confirmed wizard (true) changes anything. Cancel or close leaves the
                // cached unit list as it was.
                void shareToDriverHandler(bool? result)
                {
                    if (result == true)
                    {
                        // With false nothing is reloaded from the server: the callback is posted
                        // to the UI thread and busy is cleared.
                        RequestCurrentDriverTokens(false, () =>
                        {
                            // The wizard's selection becomes the driver's cached unit list, so the
                            // next share opens with it and sends no request.
                            selectedItem.DriverAvailableUnits = context.SelectedUnitsIds;
                        });
                    }
                }

                Wizard.Show(new WizardSimpleWorkflow(wizardPages), Resources.WizardDriverBindingTooltip, shareToDriverHandler, true);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            if (IsBusy)
            {
                return;
            }

            RequestCurrentDriverTokens(isNeedLoader: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestDriverAvailableUnits(DriverViewModel employee, Action<int[]> loadedCallback)
        {
            if (loadedCallback == null)
                return;
            if (employee == null)
            {
                loadedCallback(new int[0]);
                return;
            }

            var eId = employee.DriverAvailableUnits;
            if (eId == null)
            {
                DriversModel.Instance.RequestDriverAvailableUnits(employee.Id)
                    .ContinueWithUi(response =>
                    {
                        // A null response is cached as an empty array, so the driver is not
                        // requested again until its cache is replaced.
                        var allocatedUnits = response?.Units ?? new int[0];
                        employee.DriverAvailableUnits = allocatedUnits;
                        loadedCallback(allocatedUnits);
                    });
            }
            else
            {
                loadedCallback(eId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestDriverTokens(DriverViewModel employee, Action<IReadOnlyList<DriverTokenDto>> loadedCallback)
        {
            if (loadedCallback == null)
                return;
            if (employee == null)
            {
                loadedCallback(new DriverTokenDto[0]);
                return;
            }

            var eId = employee.DriverTokens;
            if (eId == null)
            {
                DriversModel.Instance.RequestDriverTokens(employee.Driver)
                    .ContinueWithUi(response =>
                    {
                        var driverTokens = response ?? new DriverTokenDto[0];
                        employee.DriverTokens = driverTokens;
                        loadedCallback(driverTokens);
                    });
            }
            else
            {
                loadedCallback(eId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestCurrentDriverTokens(bool isNeedLoader, Action callback = null)
        {
            if (!isNeedLoader)
            {
                LoadData(false, () =>
                {
                    callback?.Invoke();

                    // The callback runs before busy is cleared. Save handlers that raised a saving
                    // indicator rely on this to close it after their local list update.
                    BusyState = new ScopeTabBusyState(false, null);
                    UpdateButtons();
                });
            }
            else
            {
                BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

                // The catch covers exceptions thrown while starting the load. It clears busy so
                // the tab is not left stuck.
                try
                {
                    LoadData(true, () =>
                    {
                        BusyState = new ScopeTabBusyState(false, null);
                        UpdateButtons();
                    });
                }
                catch (Exception exception)
                {
                    BusyState = new ScopeTabBusyState(false, null);
                    ExceptionPolicy.Instance.HandleException(exception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadData(bool isNeedLoader, Action loadedCallback)
        {
            var currentScopeInfo = _currentScope;
            if (!isNeedLoader || currentScopeInfo == null)
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    loadedCallback?.Invoke();
                });
                return;
            }

            // The selection is captured before the request, because the reloaded groups are new
            // instances and can only be matched back by Id.
            object oldSelectedItem = null;
            if (SelectedItem is DriversGroupViewModel)
            {
                oldSelectedItem = SelectedItem as DriversGroupViewModel;
            }

            if (SelectedItem is DriverViewModel)
            {
                oldSelectedItem = SelectedItem as DriverViewModel;
            }

            var request = currentScopeInfo.IsPosition
                ? DriversModel.Instance.RequestPositionDriversGroups(currentScopeInfo.Id)
                : DriversModel.Instance.RequestScopeDriversGroups(currentScopeInfo.Id);

            request.ContinueWithUi(groups =>
            {
                // A null response becomes an empty list that cannot add groups. A response without
                // groups keeps its CanAddGroups flag but gets an empty list.
                groups = groups ?? new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);

                if (groups.Groups == null)
                {
                    groups = new DriversCollectionViewModel(groups.CanAddGroups, new DriversGroupViewModel[0]);
                }

                _canAddGroups = groups.CanAddGroups;

                var items = new ObservableCollection<DriversGroupViewModel>(groups.Groups);

                // Selection is restored only after the new state is applied, so the matched
                // instances come from the list the view shows.
                ApplyGroups(items).ContinueWithUi(
                    () =>
                    {
                        var oldGroup = oldSelectedItem as DriversGroupViewModel;
                        if (oldGroup != null)
                        {
                            var newGroup = items.FirstOrDefault(group => group.Id == oldGroup.Id);
                            if (newGroup != null)
                            {
                                SelectedItem = newGroup;
                            }
                        }

                        var oldDriver = oldSelectedItem as DriverViewModel;
                        if (oldDriver != null)
                        {
                            // Example: the old driver had Id 7 in group 3. Group 3 is found in the
                            // new list, its drivers are loaded, and the group then driver 7 are
                            // selected. If driver 7 is gone, only group 3 is selected.
                            int groupId = oldDriver.GroupId;
                            var newGroup = items.FirstOrDefault(group => group.Id == groupId);
                            if (newGroup != null)
                            {
                                newGroup.Load(() =>
                                {
                                    var newDriver = newGroup.Drivers.FirstOrDefault(item => item.Id == oldDriver.Id);
                                    if (newDriver != null)
                                    {
                                        SelectedItem = newGroup;
                                        SelectedItem = newDriver;
                                    }
                                    else
                                    {
                                        SelectedItem = newGroup;
                                    }

                                    loadedCallback?.Invoke();
                                });
                                // Returns because loadedCallback is invoked inside the Load
                                // callback. Falling through would invoke it twice.
                                return;
                            }
                        }

                        // Reached when nothing was selected or the old group no longer exists. In
                        // that case the selection still refers to the old instance.
                        loadedCallback?.Invoke();
                    });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task ApplyGroups(ObservableCollection<DriversGroupViewModel> groups)
        {
            // A reference check. Callers pass a freshly built collection, so in practice the state
            // is rebuilt each time.
            if (Items == groups)
            {
                return Task.Factory.StartNew(() => { });
            }

            var oldState = State;
            GroupsSearchState newState = null;

            // An empty search text shows all groups unfiltered. A non-empty text keeps the text
            // and marks the state as searching until the filter on the new list finishes.
            if (string.IsNullOrEmpty(oldState.Text))
            {
                newState = new GroupsSearchState(groups, groups, string.Empty, new CancellationTokenSource(), isSearching: false);
            }
            else
            {
                newState = new GroupsSearchState(groups, groups, oldState.Text, new CancellationTokenSource(), isSearching: true);
            }

            if (newState.IsSearching)
            {
                State = newState;
                // Uses the overload that searches the whole new list, because the old filtered
                // result refers to replaced group instances.
                return SearchApropriateItems(newState.GetGroups(), newState.Text, newState.GetCancellationSource().Token).ContinueWithUi(filteredSet =>
                {
                    var currentState = State;
                    // A newer state means another load or search has superseded this one, so this
                    // filter result is dropped.
                    if (currentState != newState)
                    {
                        return;
                    }

                    newState = new GroupsSearchState(currentState.GetGroups(), filteredSet, currentState.Text, currentState.GetCancellationSource(), false);
                    State = newState;
                });
            }

            // The non-searching state is assigned on the UI thread. The returned task wraps the
            // posting of that assignment.
            return Task.Factory.StartNew(() => Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(
                () =>
                {
                    State = newState;
                }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EditCommand_CanExecute()
        {
            var currentScope = _currentScope;
            return currentScope != null && IsEditable && !currentScope.IsPosition &&
                   (_selectedGroup != null && _selectedGroup.Group != null && _selectedGroup.Group.Role >= PositionRole.Write);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeleteCommand_CanExecute()
        {
            var currentScope = _currentScope;
            return (_selectedItem != null && IsEditable && currentScope != null &&
                    !currentScope.IsPosition &&
                    (_selectedGroup != null && _selectedGroup.Group != null && _selectedGroup.Group.Role >= PositionRole.Delete));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditCommand_Executed()
        {
            var item = SelectedItem;
            if (item is DriversGroupViewModel)
            {
                var group = item as DriversGroupViewModel;
                EditGroup(group);
                return;
            }

            if (item is DriverViewModel)
            {
                var employee = item as DriverViewModel;
                if (employee != null)
                {
                    // The driver's group is set to the currently derived group before editing, so
                    // the later list patch looks the driver up in that group.
                    employee.DriversGroup = _selectedGroup;
                }

                EditEmployee(employee);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditEmployee(DriverViewModel employee)
        {
            if (employee == null || employee.Driver == null)
                return;

            BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

            RequestDriverTokens(employee, tokens =>
            {
                BusyState = new ScopeTabBusyState(false, null);

                // Null token DTOs are dropped, and a null list gives an empty token array for the
                // editor.
                DriverTokenViewModel[] driverTokens = tokens?.Where(dto => dto != null).Select(dto => new DriverTokenViewModel(dto)).ToArray() ?? new DriverTokenViewModel[0];

                // The editor works on a clone, so cancelling leaves the listed driver untouched.
                var viewModel = new EditEmployeeViewModel(employee.Clone(), driverTokens, false);
                var view = new EditEmployeeView()
                {
                    Model = viewModel
                };

                void save(bool? dialogResult)
                {
                    if (dialogResult != true)
                    {
                        return;
                    }

                    var customData = viewModel.GetCustomData();

                    // The editor's token wrappers are cast back to DriverTokenViewModel, and null
                    // entries are removed before sending.
                    var updatedTokensToSend = viewModel.DriverTokens.Select(wrapper => (DriverTokenViewModel)wrapper)
                        .Where(token => token != null).ToArray();

                    void post(DriverDto driverDto, DriverTokenDto[] updatedTokens)
                    {
                        DriversModel.Instance.RequestUpdateDriver(driverDto, response =>
                        {
                            // An explicit failure shows the server's error text if any, then
                            // clears busy and stops without touching the list. A null response is
                            // treated as success.
                            if (response != null && !response.Result)
                            {
                                if (!string.IsNullOrWhiteSpace(response.ErrorText))
                                {
                                    DialogHelper.ShowAlertMessage(response.ErrorText);
                                }
                                RequestCurrentDriverTokens(false);
                                return;
                            }

                            // Each custom data entry is cloned and tagged with the employee Id. If
                            // Clone throws, the original entry is tagged in place instead.
                            customData = customData.Select(val =>
                            {
                                try
                                {
                                    var cloned = val.Clone();
                                    cloned.DomainObjectId = employee.Id;
                                    return cloned;
                                }
                                catch (Exception)
                                {
                                    val.DomainObjectId = employee.Id;
                                    return val;
                                }
                            }).ToArray();

                            var customDataCollection = new DifferentCustomDataCollection { CustomDatas = customData };

                            CustomDataModel.Instance.MassUpdateDifferentCustomData(customDataCollection)
                                    .ContinueWithUi(() =>
                                    {
                                        RequestCurrentDriverTokens(false, () =>
                                        {
                                            // The replacement view model is built from the sent
                                            // DTO plus the edited tokens, so the list shows the
                                            // saved values without another server load.
                                            var driversModel = new DriverViewModel(driverDto);
                                            driversModel.DriverTokens = updatedTokens;
                                            var group = _selectedGroup;
                                            driversModel.DriversGroup = group;
                                            if (group != null && group.Drivers != null)
                                            {
                                                // The original instance is found by reference. If it
                                                // is no longer in the group, nothing is replaced,
                                                // yet the groups are still re-applied.
                                                var index = group.Drivers.IndexOf(employee);
                                                if (index >= 0)
                                                {
                                                    group.Drivers[index] = driversModel;
                                                }

                                                // A copy of Items is passed so that ApplyGroups sees
                                                // a new reference and re-runs any active search.
                                                ApplyGroups(new ObservableCollection<DriversGroupViewModel>(Items))
                                                    .ContinueWithUi(() =>
                                                    {
                                                        SelectedItem = driversModel;
                                                    });
                                            }
                                        });
                                    });
                        });
                    }

                    // The saving indicator covers the whole request chain. It is cleared only by
                    // RequestCurrentDriverTokens at the end of the chain.
                    BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorSaving);

                    // Tokens are created first, so the driver DTO handed to post already carries
                    // the resulting token ids.
                    RequestCreateDriverTokens(viewModel.Employee, updatedTokensToSend, post);
                }

                DialogHelper.ShowWindow(view, viewModel, save);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditGroup(DriversGroupViewModel group)
        {
            if (group == null || group.Group == null)
                return;

            var currentScopeInfo = _currentScope;

            BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

            RequestScopes(group, scopeIds =>
            {
                BusyState = new ScopeTabBusyState(false, null);

                // The company comes from the current scope when one is set, otherwise from the
                // group itself.
                var viewModel = new EditEmployeeGroupViewModel(_getScopes, scopeIds, group.Group.Clone(), null, currentScopeInfo?.CompanyId ?? group.Group.CompanyId, false);

                var view = new EditEmployeeGroupView
                {
                    Model = viewModel
                };

                void save(bool? dialogResult)
                {
                    if (dialogResult != true)
                    {
                        return;
                    }

                    // The assignment is built from the editor before the update is sent. It is
                    // then rebuilt with the updated group's Id before scopes are assigned.
                    var scopesAssignment = viewModel.BuildScopesAssignment();
                    var updatedGroup = viewModel.Group;

                    BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorSaving);

                    DriversModel.Instance.RequestUpdateDriverGroup(updatedGroup, isDone1 =>
                    {
                        scopesAssignment = new ObjectScopesAssignment(updatedGroup.Id, scopesAssignment.AssignedScopeIds, scopesAssignment.UnassignedScopeIds);

                        // post runs on the thread pool, and its completion continues through the
                        // callbacks of RequestAssignScopes and RequestCurrentDriverTokens.
                        void post()
                        {
                            DriversModel.Instance.RequestAssignScopes(scopesAssignment, isDone =>
                            {
                                RequestCurrentDriverTokens(false, () =>
                                {
                                    var oldItems = new ObservableCollection<DriversGroupViewModel>(Items);
                                    var index = oldItems.IndexOf(group);
                                    // Driver count and role are copied from the old view model
                                    // onto the edited DTO, and its driver list is reused. The new
                                    // view model then matches the old one apart from the edited
                                    // fields.
                                    updatedGroup.DriversCount = group.DriversCount;
                                    updatedGroup.Role = group.Role;
                                    var newGroup = new DriversGroupViewModel(updatedGroup, group.Drivers);
                                    // The scope list is computed locally from the old list and the
                                    // assignment, not fetched again.
                                    newGroup.AssignedScopes =
                                        ApplyAssignedScopeChanges(group.AssignedScopes,
                                            scopesAssignment);

                                    // If the old group instance is no longer listed, the list is
                                    // re-applied unchanged and no selection is made.
                                    if (index >= 0)
                                    {
                                        oldItems[index] = newGroup;
                                    }

                                    ApplyGroups(oldItems).ContinueWithUi(() =>
                                    {
                                        if (index >= 0)
                                        {
                                            SelectedItem = newGroup;
                                        }
                                    });
                                });
                            });
                        }

                        Task.Factory.StartNew(post);
                    });
                }

                DialogHelper.ShowWindow(view, viewModel, save);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestScopes(DriversGroupViewModel group, Action<int[]> loadedCallback)
        {
            if (loadedCallback == null)
                return;

            if (group == null)
            {
                loadedCallback(new int[0]);
                return;
            }

            var scopes = group.AssignedScopes;
            if (scopes == null)
            {
                DriversModel.Instance.RequestAssignedScopes(group.Id, assignedScopesResponse =>
                {
                    var allocatedScopes = assignedScopesResponse?.AssignedScopes ?? new int[0];
                    group.AssignedScopes = allocatedScopes;
                    loadedCallback(allocatedScopes);
                });
            }
            else
            {
                loadedCallback(scopes);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int[] ApplyAssignedScopeChanges(int[] sourceScopes, ObjectScopesAssignment assignmentResult)
        {
            // With no assignment the source array is returned as it is, which may be null.
            if (assignmentResult == null)
                return sourceScopes;

            // A null source counts as an empty set, so the result is never null once an assignment
            // is given.
            var scopesHashset = sourceScopes != null ? new HashSet<int>(sourceScopes) : new HashSet<int>();

            if (assignmentResult.UnassignedScopeIds != null)
            {
                foreach (int id in assignmentResult.UnassignedScopeIds)
                    scopesHashset.Remove(id);
            }

            if (assignmentResult.AssignedScopeIds != null)
            {
                foreach (int assignedId in assignmentResult.AssignedScopeIds)
                    scopesHashset.Add(assignedId);
            }

            return scopesHashset.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteCommand_Executed()
        {
            var item = SelectedItem;
            if (item is DriversGroupViewModel)
            {
                var group = item as DriversGroupViewModel;

                var model = new DeleteEmployeesGroupQuestionViewModel
                {
                    GroupName = group.Name,
                    DriversCount = group.DriversCount.ToString(CultureInfo.InvariantCulture)
                };

                var view = new DeleteEmployeesGroupQuestionView
                {
                    Model = model
                };

                void showMessageCallback(bool? b)
                {
                    if (b != true)
                    {
                        return;
                    }

                    DriversModel.Instance.RequestDeleteDriverGroup(group.Id, response =>
                    {
                        RequestCurrentDriverTokens(false, () =>
                        {
                            var oldItems = new ObservableCollection<DriversGroupViewModel>(Items);
                            // The group is looked up by reference. If a reload has replaced it in
                            // the meantime, nothing is removed and the selection stays.
                            var index = oldItems.IndexOf(group);
                            if (index < 0)
                            {
                                return;
                            }
                            oldItems.RemoveAt(index);

                            ApplyGroups(oldItems).ContinueWithUi(() =>
                            {
                                // The selection is cleared after removal, which also clears
                                // _selectedGroup and re-evaluates the commands.
                                SelectedItem = null;
                            });
                        });
                    });
                }

                DialogHelper.ShowCustomMessage(
                    Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle,
                        MessageButtons.OKCancel,
                    view,
                        showMessageCallback);
                return;
            }

            if (item is DriverViewModel)
            {
                var employee = item as DriverViewModel;
                var model = new DeleteEmployeeQuestionViewModel { EmployeeName = employee.Name };

                var view = new DeleteEmployeeQuestionView { Model = model };

                void showMessageCallback(bool? b)
                {
                    if (b != true)
                    {
                        return;
                    }

                    DriversModel.Instance.RequestDeleteDriver(employee.Id, response =>
                    {
                        RequestCurrentDriverTokens(false, () =>
                        {
                            // The group is read when the delete completes, not when it was
                            // confirmed, so a selection change in between targets the newly
                            // selected group.
                            var selectedGroup = _selectedGroup;
                            var oldItems = selectedGroup?.Drivers;

                            if (oldItems == null)
                            {
                                return;
                            }

                            var index = oldItems.IndexOf(employee);

                            if (index < 0)
                            {
                                return;
                            }

                            oldItems.RemoveAt(index);
                            // The count is decremented by hand and floored at zero, because the
                            // list is patched locally instead of reloaded.
                            selectedGroup.DriversCount = selectedGroup.DriversCount - 1;
                            if (selectedGroup.DriversCount < 0)
                            {
                                selectedGroup.DriversCount = 0;
                            }
                            var collection = new ObservableCollection<DriversGroupViewModel>(Items);
                            ApplyGroups(collection).ContinueWithUi(() =>
                            {
                                // The parent group becomes the selection, since the deleted driver
                                // no longer exists.
                                SelectedItem = selectedGroup;
                            });
                        });
                    });
                }

                DialogHelper.ShowCustomMessage(
                    Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle,
                    MessageButtons.OKCancel,
                    view,
                    showMessageCallback);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddGroupCommand_CanExecute()
        {
            var currentScope = _currentScope;
            // Besides being idle, connected and editable, this requires a non-position scope whose
            // RoleId has a value of at least 2, and the last load must have allowed adding groups.
            return this.IsConnected && !this.IsBusy && this.IsEditable && currentScope != null && !currentScope.IsPosition && currentScope.RoleId.HasValue && currentScope.RoleId.Value >= 2 && _canAddGroups;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddGroupCommand_Executed()
        {
            var currentScopeInfo = _currentScope;
            if (currentScopeInfo == null)
                return;

            // Repeats the CanExecute checks on scope kind and company at execution time, because
            // the scope may have changed since CanExecute last ran.
            if (currentScopeInfo.IsPosition || !currentScopeInfo.CompanyId.HasValue)
                return;

            // The editor fills this new DTO directly. It is the object later sent to the server.
            var groupTemplate = new DriversGroupDto();

            var viewModel = new EditEmployeeGroupViewModel(_getScopes, new int[0], groupTemplate,
                currentScopeInfo.Id, currentScopeInfo.CompanyId.Value, true);
            var view = new EditEmployeeGroupView
            {
                Model = viewModel
            };

            void groupGetHandler(bool? dialogResult)
            {
                if (dialogResult != true)
                {
                    return;
                }

                var scopeAssignment = viewModel.BuildScopesAssignment();

                BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorSaving);

                // Company and the Owner role are set only after the dialog is confirmed, just
                // before the create request.
                groupTemplate.CompanyId = currentScopeInfo.CompanyId.Value;
                groupTemplate.Role = PositionRole.Owner;

                DriversModel.Instance.RequestCreateDriverGroup(groupTemplate, response =>
                {
                    void post()
                    {
                        // A null response leaves the Id at 0. The scope assignment and the local
                        // list entry then use that Id.
                        groupTemplate.Id = response?.Id ?? 0;

                        scopeAssignment = new ObjectScopesAssignment(groupTemplate.Id,
                            scopeAssignment.AssignedScopeIds, scopeAssignment.UnassignedScopeIds);

                        DriversModel.Instance.RequestAssignScopes(scopeAssignment, isDone => RequestCurrentDriverTokens(false, () =>
                        {
                            var group = new DriversGroupViewModel(groupTemplate);
                            // The new group starts from no scopes, so its list is exactly the
                            // assigned ids of the assignment.
                            group.AssignedScopes = ApplyAssignedScopeChanges(new int[0], scopeAssignment);
                            // The new group is appended after the existing groups and then
                            // selected.
                            var collection = new ObservableCollection<DriversGroupViewModel>(Items) { group };
                            ApplyGroups(collection).ContinueWithUi(() =>
                            {
                                SelectedItem = group;
                            });
                        }));
                    }

                    Task.Factory.StartNew(post);
                });
            }

            DialogHelper.ShowWindow(view, viewModel, groupGetHandler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddCommand_CanExecute()
        {
            var currentScope = _currentScope;

            return IsConnected
                   && !IsBusy
                   && IsEditable
                   && currentScope != null
                   && !currentScope.IsPosition
                   && (_selectedGroup != null && _selectedGroup.CanAddDriver);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCommand_Executed()
        {
            if (_selectedGroup == null || !_selectedGroup.CanAddDriver)
                return;
            // The group Id is set both on the DTO and on the view model, so the editor and the
            // save path agree on the target group.
            var driverTemplate = new DriverViewModel(new DriverDto { GroupId = _selectedGroup.Id }) { GroupId = _selectedGroup.Id, 
                DriversGroup = _selectedGroup };
            // The editor receives the template itself, not a clone, together with null tokens.
            var viewModel = new EditEmployeeViewModel(driverTemplate, null, true);
            var view = new EditEmployeeView { Model = viewModel };

            void groupGetHandler(bool? dialogResult)
            {
                if (dialogResult != true)
                {
                    return;
                }

                BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorSaving);

                var customDatas = viewModel.GetCustomData();

                void post(DriverDto driverDto, DriverTokenDto[] updatedTokens)
                {
                    DriversModel.Instance.RequestCreateDriver(driverDto, response =>
                    {
                        // The Id is taken before the result is checked, so failure paths may leave
                        // 0 or a partial Id on the DTO.
                        driverDto.Id = response?.Id ?? 0;

                        // An explicit failure, a null response and a response without an Id each
                        // clear busy and stop. Only the first shows an error message.
                        if (response != null && !response.Result)
                        {
                            if (!string.IsNullOrWhiteSpace(response.ErrorText))
                            {
                                DialogHelper.ShowAlertMessage(response.ErrorText);
                            }

                            RequestCurrentDriverTokens(false);
                            return;
                        }

                        if (response == null)
                        {
                            RequestCurrentDriverTokens(false);
                            return;
                        }

                        if (!response.Id.HasValue)
                        {
                            RequestCurrentDriverTokens(false);
                            return;
                        }

                        // Custom data is tagged with the new driver's Id, cloning each entry or
                        // tagging it in place if Clone throws.
                        customDatas = customDatas.Select(val =>
                        {
                            try
                            {
                                var cloned = val.Clone();
                                cloned.DomainObjectId = driverDto.Id;
                                return cloned;
                            }
                            catch (Exception)
                            {
                                val.DomainObjectId = driverDto.Id;
                                return val;
                            }
                        }).ToArray();

                        var customDataCollection = new DifferentCustomDataCollection { CustomDatas = customDatas };

                        CustomDataModel.Instance.MassUpdateDifferentCustomData(customDataCollection)
                                .ContinueWithUi(() =>
                                {
                                    RequestCurrentDriverTokens(false, () =>
                                    {
                                        var driversModel = new DriverViewModel(driverDto);
                                        driversModel.DriverTokens = updatedTokens;
                                        var group = _selectedGroup;
                                        driversModel.DriversGroup = group;
                                        if (group != null && group.Drivers != null)
                                        {
                                            // The driver is appended and the count incremented
                                            // locally. ApplyGroups is not awaited, so the
                                            // selection stays where it was.
                                            group.Drivers.Add(driversModel);
                                            group.DriversCount = group.DriversCount + 1;
                                            ApplyGroups(new ObservableCollection<DriversGroupViewModel>(Items));
                                        }
                                    });
                                });
                    });
                }

                // The tokens sent are the editor's token list, and its results are written onto
                // the same template that is passed to post.
                RequestCreateDriverTokens(driverTemplate, viewModel.DriverTokens, post);
            }

            DialogHelper.ShowWindow(view, viewModel, groupGetHandler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestCreateDriverTokens(DriverViewModel driverViewModel, IReadOnlyList<DriverTokenViewModel> tokens,
            Action<DriverDto, DriverTokenDto[]> callback)
        {
            var driverTokens = tokens.Where(val => val != null && val.Token != null).Select(val => val.Token).ToArray();

            DriversModel.Instance.RequestCreateDriverTokens(driverTokens, result =>
            {
                // With no result, the driver goes on unchanged with the tokens that were sent.
                if (result == null)
                {
                    callback(driverViewModel.Driver, driverTokens);
                }
                else
                {
                    int? uniqueTokenId = null;
                    List<Int32> alternativeTokenIds = new List<Int32>();

                    // Only positive ids count: the first becomes TokenId and the rest become
                    // AlternativeTokens. Example: [0, 12, 15, -1] gives TokenId 12 and
                    // alternatives [15]. No positive ids gives a null TokenId and an empty array.
                    foreach (var value in result)
                    {
                        if (value > 0)
                        {
                            if (uniqueTokenId == null)
                            {
                                uniqueTokenId = value;
                            }
                            else
                            {
                                alternativeTokenIds.Add(value);
                            }
                        }
                    }

                    driverViewModel.TokenId = uniqueTokenId;
                    driverViewModel.AlternativeTokens = alternativeTokenIds.ToArray();
                    callback(driverViewModel.Driver, driverTokens);
                }
            });
        }

        #endregion //Commands

        #region Private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateButtons()
        {
            AddCommand.RaiseCanExecuteChanged();
            AddGroupCommand.RaiseCanExecuteChanged();
            EditCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
            ShareCommand.RaiseCanExecuteChanged();
            ExportToExcelCommand.RaiseCanExecuteChanged();
        }

        #endregion //Private methods

        #region IScopeTabViewModel implementation

        void IScopeTabViewModel.SetCurrentScope(IScopeInfo scopeInfo)
        {
            _currentScope = scopeInfo;
        }

        #endregion //IScopeTabViewModel implementation

        #region IScopeTabUsesConnection implementation

        void IScopeTabUsesConnection.OnConnectionChanged(bool isConnected)
        {
            IsConnected = isConnected;
        }

        #endregion //IScopeTabUsesConnection implementation

        #region IScopeTabSupportsSearch implementation

        string IScopeTabSupportsSearch.SearchPlaceholderText => Resources.DriverTabViewModel_SearchPlaceholderText;

        void IScopeTabSupportsSearch.SetFullTextSearch(string text)
        {
            ((IScopeTabSupportsSearchAsync)this).SetFullTextSearchAsync(text);
        }

        #endregion //IScopeTabSupportsSearch implementation

        #region IScopeTabSupportsSearchAsync implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task IScopeTabSupportsSearchAsync.SetFullTextSearchAsync(string text)
        {
            GroupsSearchState newState = null;

            var oldState = State;
            var oldText = oldState.Text;

            if (string.IsNullOrEmpty(text))
            {
                newState = new GroupsSearchState(oldState.GetGroups(), oldState.GetGroups(), text, new CancellationTokenSource(), false);
            }
            else if (!text.Equals(oldText, StringComparison.OrdinalIgnoreCase))
            {
                var initialSet = oldState.GetGroups();
                // If the previous search had not finished, its filtered list is not a real result,
                // so the full list serves as the base to narrow from.
                var oldSearchResult = oldState.IsSearching ? oldState.GetGroups() : oldState.GetFilteredGroups();
                newState = new GroupsSearchState(initialSet, oldSearchResult, text, new CancellationTokenSource(), true);
            }

            if (newState == null)
            {
                return;
            }

            // Assigning the new state cancels any search still running for the previous one.
            this.State = newState;

            // The search result is discarded when this state is no longer current, because setting
            // State to a newer search cancels the previous one. If the source is cancelled while
            // this state is still current, the full group list is stored as the filtered list, so
            // a cancelled search never leaves a partial filter behind.
            var filteredSet = await this.SearchApropriateItems(newState.GetGroups(), newState.GetFilteredGroups(), text, oldText, newState.GetCancellationSource().Token);
            if (this.State != newState)
            {
                return;
            }

            this.State = new GroupsSearchState(newState.GetGroups(), newState.GetCancellationSource().IsCancellationRequested ? newState.GetGroups() : filteredSet, newState.Text, newState.GetCancellationSource(), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<IReadOnlyList<DriversGroupViewModel>> SearchApropriateItems(IReadOnlyList<DriversGroupViewModel> initialSet, IReadOnlyList<DriversGroupViewModel> oldSearchResult, string text, string oldText, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(text))
            {
                return initialSet;
            }

            if (!string.IsNullOrEmpty(oldText) && text.StartsWith(oldText))
            {
                return await SearchApropriateItems(oldSearchResult, text, cancellationToken);
            }

            return await SearchApropriateItems(initialSet, text, cancellationToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<IReadOnlyList<DriversGroupViewModel>> SearchApropriateItems(IReadOnlyList<DriversGroupViewModel> initialSet, string text, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                // A cancelled search returns its input unfiltered. The callers then drop or
                // replace that result.
                return initialSet;
            }

            var groupsWithMatchingNames = new Dictionary<int, DriversGroupViewModel>();
            var groupsWithMatchingDriverNames = new Dictionary<int, DriversGroupViewModel>();
            var groupsToLoad = new Dictionary<int, DriversGroupViewModel>();

            foreach (var group in initialSet)
            {
                if (group.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    groupsWithMatchingNames[group.Id] = group;

                    // Groups that match by name are loaded too, so their drivers are present when
                    // shown. The later loop skips them since they already matched.
                    if (!group.Loaded)
                    {
                        groupsToLoad[group.Id] = group;
                    }
                }
                else if (group.DriversCount != 0)
                {
                    if (!group.Loaded)
                    {
                        groupsToLoad[group.Id] = group;
                    }
                    else
                    {
                        var matchingDrivers = new List<DriverViewModel>();
                        foreach (var driversGroupViewModel in group.Drivers)
                        {
                            if (driversGroupViewModel.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                matchingDrivers.Add(driversGroupViewModel);
                            }
                        }

                        if (matchingDrivers.Count > 0)
                        {
                            // Matching drivers go into a new view model over the same group DTO,
                            // so the original group and its full driver list stay unchanged.
                            var driversGroupViewModel = new DriversGroupViewModel(group.Group, matchingDrivers);
                            groupsWithMatchingDriverNames[driversGroupViewModel.Id] = driversGroupViewModel;
                        }
                    }
                }
            }

            // When nothing needs loading, the result is produced synchronously and busy state is
            // not touched.
            if (groupsToLoad.Count == 0)
            {
                return groupsWithMatchingNames.Select(x => x.Value).Concat(groupsWithMatchingDriverNames.Select(x => x.Value)).ToArray();
            }

            // The loading indicator appears only for the bulk load, and the finally block below
            // clears it on every outcome.
            BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

            return await Task.Factory.StartNew(() =>
{
    try
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return initialSet;
        }

        // Waiting with the token makes cancellation throw OperationCanceledException, which is
        // caught below and yields the unfiltered input.
        DriversGroupViewModel.
                                LoadMassAsync(groupsToLoad, cancellationToken).Wait(cancellationToken);

        if (cancellationToken.IsCancellationRequested)
        {
            return initialSet;
        }

        foreach (var keyValuePair in groupsToLoad)
        {
            // Only groups not already matched, actually loaded and with a driver list are filtered
            // by driver name.
            if (!groupsWithMatchingNames.ContainsKey(keyValuePair.Key) &&
                !groupsWithMatchingDriverNames.ContainsKey(keyValuePair.Key) &&
                keyValuePair.Value.Loaded && keyValuePair.Value.Drivers != null)
            {
                var matchingDrivers = new List<DriverViewModel>(keyValuePair.Value.Drivers.Count);
                foreach (var driverModel in keyValuePair.Value.Drivers)
                {
                    if (driverModel.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) !=
                        -1)
                    {
                        matchingDrivers.Add(driverModel);
                    }
                }

                if (matchingDrivers.Count > 0)
                {
                    var driversGroupViewModel =
                        new DriversGroupViewModel(keyValuePair.Value.Group, matchingDrivers);
                    groupsWithMatchingDriverNames[driversGroupViewModel.Id] =
                        driversGroupViewModel;
                }
            }
        }

        return groupsWithMatchingNames.Select(x => x.Value).Concat(groupsWithMatchingDriverNames
                                                .Select(x => x.Value)).ToArray();
    }
    catch (OperationCanceledException)
    {
        return initialSet;
    }
    catch (Exception exception)
    {
        // Other failures are handed to ExceptionPolicy, and the unfiltered input is returned, so
        // the search never throws to its caller.
        ExceptionPolicy.Instance.HandleException(exception);
        return initialSet;
    }
    finally
    {
        // Busy is cleared on the UI thread, because this block runs on a pool thread.
        ThreadExtensions.BeginInvokeInUiThread(() =>
        {
            BusyState = new ScopeTabBusyState(false, null);
        });
    }
}).ConfigureAwait(false);
        }

        #endregion //IScopeTabSupportsSearchAsync implementation

        #region Nested Types

        private class GroupsSearchState
        {
            #region Fields
            private IReadOnlyList<DriversGroupViewModel> _groups;
            private IReadOnlyList<DriversGroupViewModel> _filteredGroups;
            private string _text;
            /// <summary>
            /// Each state has its own source, which State cancels when the state is replaced.
            /// Running searches watch its token.
            /// </summary>
            private CancellationTokenSource _cancellationTokenSource;
            private bool _isSearching;
            #endregion //Fields

            #region Constructors
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GroupsSearchState(IReadOnlyList<DriversGroupViewModel> groups, IReadOnlyList<DriversGroupViewModel> filteredGroups, string text, CancellationTokenSource cancellationTokenSource, bool isSearching)
            {
                SetGroups(groups);
                SetFilteredGroups(filteredGroups);
                Text = text;
                SetCancellationSource(cancellationTokenSource);
                IsSearching = isSearching;
            }
            #endregion //Constructors

            #region Public properties
            #region Groups

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IReadOnlyList<DriversGroupViewModel> GetGroups()
            {
                return _groups;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetGroups(IReadOnlyList<DriversGroupViewModel> value)
            {
                _groups = value;
            }
            #endregion //Groups
            #region FilteredGroups

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IReadOnlyList<DriversGroupViewModel> GetFilteredGroups()
            {
                return _filteredGroups;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetFilteredGroups(IReadOnlyList<DriversGroupViewModel> value)
            {
                _filteredGroups = value;
            }
            #endregion //FilteredGroups
            #region Text
            public string Text
            {
                get { return _text; }
                private set { _text = value; }
            }
            #endregion //Text
            #region CancellationTokenSource

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CancellationTokenSource GetCancellationSource()
            {
                return _cancellationTokenSource;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetCancellationSource(CancellationTokenSource value)
            {
                _cancellationTokenSource = value;
            }
            #endregion //CancellationTokenSource
            #region IsSearching
            public bool IsSearching
            {
                get { return _isSearching; }
                private set { _isSearching = value; }
            }
            #endregion //IsSearching
            #endregion //Public properties
        }
        #endregion //Nested Types
    }
}
