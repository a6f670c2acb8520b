/*
 * Runs a dockable panel that shows drivers grouped in a tree. The user can create, edit, delete
 * and move groups and drivers, and check a driver into a unit by hand. The constructor builds the
 * tree from a driver collection and a set of unit groups, creates the commands, and then listens
 * for connection changes, so each command's enabled state follows both the connection and the
 * current selection. Each action opens a dialog, sends the change through asynchronous
 * DriversModel requests, and updates the tree in the reply callback. Close detaches the connection
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Explorer.Drivers.Questions;
using Scout.Plugins.Core.Client.Explorer.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// Holds the tree, the current selection and seven commands, each of which depends on what is
    /// selected and on whether the server connection is up.
    /// </summary>
    public class DriverControllerViewModel : ViewModelBase, IDockable
    {
        /// <summary>
        /// Set once from the collection's CanAddGroups while loading. It stays false when no
        /// collection is given.
        /// </summary>
        private bool _canAddDriversGroup;
        /// <summary>
        /// Unit groups kept for the driver edit dialog. This is set only when the collection and
        /// both of its lists are present.
        /// </summary>
        private IList<UnitGroupViewModel> _unitGroups;

        /// <summary>
        /// The order matters. The commands must exist before anything calls InvalidateCommands, and
        /// the connection handler is attached last because it calls InvalidateCommands.
        /// </summary>
        public DriverControllerViewModel(DriversCollectionViewModel drivers, IList<UnitGroupViewModel> unitGroups)
        {
            // When the collection is null this returns early, so DriversTreeViewModel stays null.
            LoadDrivers(drivers, unitGroups);
            InitCommands();
            // The connection object keeps this handler, and therefore this view model, alive until
            // Close removes it.
            ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
        }

        /// <summary>
        /// Passes fresh unit data down to each top-level group item, then re-checks the commands
        /// because unit changes can affect whether actions are allowed.
        /// </summary>
        public void Update(UnitViewModel[] models)
        {
            foreach (var item in DriversTreeViewModel)
            {
                item.Update(models);
            }
            InvalidateCommands();
        }

        public void Close()
        {
            // Undoes the constructor's subscription. Call this when the panel goes away so the
            // shared connection no longer refers to it.
            ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            // The event is handled by moving the work to the UI thread, because raising
            // CanExecuteChanged updates bound controls.
            ThreadExtensions.BeginInvokeInUiThread(InvalidateCommands);
        }

        /// <summary>
        /// Flattens every unit from every unit group into a lookup keyed by UnitId. It then wraps
        /// each driver group in a tree item that resolves its units through that lookup.
        /// </summary>
        private void LoadDrivers(DriversCollectionViewModel driversCollection, IList<UnitGroupViewModel> unitGroups)
        {
            if (driversCollection == null) return;
            _canAddDriversGroup = driversCollection.CanAddGroups;

            // If the group list or the unit groups are missing, the add-group flag is already set
            // but the tree is not built.
            if (driversCollection.Groups == null) return;
            if (unitGroups == null) return;
            _unitGroups = unitGroups;

            var units = new Dictionary<int, UnitViewModel>();
            foreach (var unitGroup in unitGroups)
            {
                if (unitGroup == null) continue;
                // A group whose Units list is null counts as having no units, so one missing list
                // does not stop the whole load.
                foreach (var unit in unitGroup.Units ?? new ObservableCollection<UnitViewModel>())
                {
                    if (unit == null) continue;
                    // If the same UnitId appears more than once, the later unit replaces the
                    // earlier one, so each id maps to exactly one view model.
                    units[unit.UnitId] = unit;
                }
            }

            // Null groups are skipped, so the tree can hold fewer items than the Groups array has
            // entries.
            var groupItems = new List<DriverTreeItemViewModel>(driversCollection.Groups.Length);
            foreach (var group in driversCollection.Groups)
            {
                if (group == null) continue;
                groupItems.Add(new DriverTreeItemViewModel(group, units));
            }
            // Assigning through the property raises PropertyChanged, so a bound tree picks up the
            // new collection.
            DriversTreeViewModel = new ObservableCollection<DriverTreeItemViewModel>(groupItems);
        }

        private void InitCommands()
        {
            // Each command gets a can-execute check. All seven are refreshed together by
            // InvalidateCommands.
            AddDriversGroupCommand = new DelegateCommand(AddDriversGroup, CanAddDriversGroup);
            EditDriversGroupCommand = new DelegateCommand(EditDriversGroup, CanEditDriversGroup);
            DeleteDriversGroupCommand = new DelegateCommand(DeleteDriversGroup, CanDeleteDriversGroup);

            AddDriverCommand = new DelegateCommand(AddDriver, CanAddDriver);
            EditDriverCommand = new DelegateCommand(EditDriver, CanEditDriver);
            DeleteDriverCommand = new DelegateCommand(DeleteDriver, CanDeleteDriver);

            ManualCheckInCommand = new DelegateCommand(ManualCheckInCommandExecute, ManualCheckInCommandCanExecute);
        }

        /// <summary>
        /// Moves a driver to another group, for example after a drag and drop. The tree is changed
        /// right away, and the change is then saved to the server.
        /// </summary>
        public void ChangeDriverGroup(DriverViewModel driver, DriversGroupViewModel destination)
        {
            // Nothing happens when the driver has no group, when there is no destination, or when
            // the destination is the group the driver already belongs to.
            if (driver?.DriversGroup == null || destination == null) return;
            if (driver.DriversGroup == destination) return;

            try
            {
                // Both the source and the destination must allow the move; otherwise the call
                // returns and nothing changes.
                if (!driver.DriversGroup.CanRemoveDriver) return;
                if (!destination.CanAddDriver) return;
                if (driver.DriversGroup == null) return;

                // The local move and the count changes happen only when the source group actually
                // removed the driver.
                if (driver.DriversGroup.RemoveDriver(driver))
                {
                    // The count must be lowered before the next line changes DriversGroup. Doing
                    // it later would lower the destination's count instead of the source's. For
                    // example, moving from a group of 3 to a group of 5 gives 2 and 6.
                    driver.DriversGroup.DriversCount = driver.DriversGroup.DriversCount - 1;
                    driver.DriversGroup = destination;
                    destination.AddDrivers(driver);
                    destination.DriversCount = destination.DriversCount + 1;
                }

                // Clearing the selection also re-checks every command, through the SelectedItem
                // setter.
                SelectedItem = null;
                // The update request is sent even when RemoveDriver returned false. An alert
                // appears only when the reply is missing or reports failure.
                DriversModel.Instance.RequestUpdateDriver(driver.Driver, saved =>
                {
                    if (saved != null && saved.Result) return;
                    DialogHelper.ShowAlertMessage(Resources.DriverController_DraggedDriverSavingFailed, result => { });
                });
            }
            catch (Exception exception)
            {
                // Any exception from the move is logged and not rethrown, so a failed drag leaves
                // the panel working.
                LogManager.ExceptionLog.ErrorException(exception);
            }
        }

        #region IDockable

        public bool IsVisible { get; set; }

        public string Title { get { return Resources.DriverController_Title; } }

        public bool CanUserClose { get { return true; } }

        public event EventHandler Closed;

        /// <summary>
        /// Raises Closed and leaves cancel as it is, so the user's close always goes ahead.
        /// </summary>
        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Groups and drivers
        private ObservableCollection<DriverTreeItemViewModel> _driversTreeViewModel;
        private DriverTreeItemViewModel _selectedItem;

        public ObservableCollection<DriverTreeItemViewModel> DriversTreeViewModel
        {
            get { return _driversTreeViewModel; }
            set
            {
                if (_driversTreeViewModel == value) return;
                _driversTreeViewModel = value;
                RaisePropertyChanged(() => DriversTreeViewModel);
            }
        }

        /// <summary>
        /// Every command's can-execute check reads the selection, so each change to it re-checks
        /// all of them.
        /// </summary>
        public DriverTreeItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                InvalidateCommands();
            }
        }

        #region Commands

        public DelegateCommand AddDriversGroupCommand { get; private set; }
        public DelegateCommand EditDriversGroupCommand { get; private set; }
        public DelegateCommand DeleteDriversGroupCommand { get; private set; }

        public DelegateCommand AddDriverCommand { get; private set; }
        public DelegateCommand EditDriverCommand { get; private set; }
        public DelegateCommand DeleteDriverCommand { get; private set; }

        public DelegateCommand ManualCheckInCommand { get; private set; }
        #endregion

        #region Add Driver group
        /// <summary>
        /// Opens the group dialog for a new template. When the user confirms, it asks the server to
        /// create the group and adds it to the tree.
        /// </summary>
        private void AddDriversGroup()
        {
            // New groups start with the Disponent role. ManualCheckInCommandCanExecute compares
            // this role against PositionRole.Driver.
            var groupTemplate = new DriversGroupDto { Role = PositionRole.Disponent };
            var viewModel = new EditDriversGroupViewModel(groupTemplate, true);
            // The dialog view model gets connection changes until ShowWindow returns. The handler
            // is removed right afterwards, on the last line of this method.
            ScoutServerConnection.Instance.ConnectionStateChanged += viewModel.OnConnectionStateChanged;
            var editDriversGroupView = new EditDriversGroupView { Model = viewModel };
            DialogHelper.ShowWindow(editDriversGroupView, viewModel, dialogResult =>
            {
                if (dialogResult != true) return;
                DriversModel.Instance.RequestCreateDriverGroupAndAssign(groupTemplate, id =>
                {
                    // When the reply carries no id, the template's Id is set to 0.
                    groupTemplate.Id = id?.Id ?? 0;
                    // The new item gets no unit lookup, unlike the items built in LoadDrivers.
                    var item = new DriverTreeItemViewModel(new DriversGroupViewModel(groupTemplate, null), null);
                    DriversTreeViewModel.Add(item);
                    // Selecting the new item moves the selection onto it and re-checks the
                    // commands.
                    SelectedItem = item;
                    RaiseAllPropertiesChanged();
                    InvalidateCommands();
                });
            });
            ScoutServerConnection.Instance.ConnectionStateChanged -= viewModel.OnConnectionStateChanged;
        }

        /// <summary>
        /// Adding groups needs both the permission captured at load and a live connection.
        /// </summary>
        private bool CanAddDriversGroup()
        {
            return _canAddDriversGroup && ScoutServerConnection.Instance.IsConnected;
        }
        #endregion

        #region Edit Driver group
        /// <summary>
        /// Edits the selected group in the dialog, which works on the group's own DTO. The shown
        /// name is refreshed only after the server confirms the update.
        /// </summary>
        private void EditDriversGroup()
        {
            if (SelectedItem == null) return;
            if (!SelectedItem.IsGroup) return;

            var groupViewModel = SelectedItem.Group;
            if (groupViewModel == null) return;

            // The dialog receives the group's DTO itself, so its edits are written straight into
            // groupViewModel.Group.
            var viewModel = new EditDriversGroupViewModel(groupViewModel.Group, false);
            ScoutServerConnection.Instance.ConnectionStateChanged += viewModel.OnConnectionStateChanged;
            var editDriversGroupView = new EditDriversGroupView { Model = viewModel };
            DialogHelper.ShowWindow(editDriversGroupView, viewModel, dialogResult =>
            {
                if (dialogResult != true) return;
                DriversModel.Instance.RequestUpdateDriverGroup(groupViewModel.Group, b =>
                {
                    if (b != null && b.Result)
                    {
                        // The group edited in the dialog is updated, whatever is selected when
                        // the response arrives.
                        groupViewModel.Name = groupViewModel.Group.Name;
                    }
                });
            });
            ScoutServerConnection.Instance.ConnectionStateChanged -= viewModel.OnConnectionStateChanged;
        }

        /// <summary>
        /// This is enabled only for a group item whose group allows editing, and only while the
        /// connection is up.
        /// </summary>
        private bool CanEditDriversGroup()
        {
            if (SelectedItem == null) return false;
            if (!SelectedItem.IsGroup) return false;
            var groupViewModel = SelectedItem.Group;
            return groupViewModel != null && groupViewModel.CanEdit && ScoutServerConnection.Instance.IsConnected;
        }
        #endregion

        #region Delete Driver group
        /// <summary>
        /// Asks for confirmation, then deletes the selected group on the server and removes its
        /// item from the tree when that succeeds.
        /// </summary>
        private void DeleteDriversGroup()
        {
            if (SelectedItem == null) return;
            if (!SelectedItem.IsGroup) return;

            var groupViewModel = SelectedItem.Group;
            if (groupViewModel == null) return;

            // The item is kept here because the selection may change before the server replies.
            // The reply then removes the item that was selected when the delete started.
            var groupItem = SelectedItem;
            var model = new DriversDeleteQuestionsViewModel();
            var view = new DriversDeleteQuestionsView { Model = model };
            model.MessageText = Resources.DriverController_DeleteDriverGroupConfirmationText;
            model.MessageBoldText = groupViewModel.Name;
            DialogHelper.ShowCustomMessage(global::Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle, MessageButtons.YesNo, view, dialogResult =>
            {
                if (dialogResult != true) return;
                DriversModel.Instance.RequestDeleteDriverGroup(groupViewModel.Id, deleted =>
                {
                    if (deleted != null && deleted.Result)
                    {
                        DriversTreeViewModel.Remove(groupItem);
                    }
                    // The commands are re-checked even when the delete failed, because the
                    // selection may now point to an item that was removed.
                    InvalidateCommands();
                });
            });
        }

        private bool CanDeleteDriversGroup()
        {
            if (SelectedItem == null) return false;
            if (!SelectedItem.IsGroup) return false;
            var groupViewModel = SelectedItem.Group;
            // Only empty groups can be deleted: DriversCount must be 0, as well as the group
            // allowing deletion and the connection being up.
            return groupViewModel != null && groupViewModel.CanDelete && ScoutServerConnection.Instance.IsConnected
                   && groupViewModel.DriversCount == 0;
        }
        #endregion

        #region Add Driver
        /// <summary>
        /// Adds a driver to the selected group, or to the group of the selected driver. The driver
        /// is added to the tree before the server creates it.
        /// </summary>
        private void AddDriver()
        {
            DriverTreeItemViewModel groupItem = null;
            DriversGroupViewModel driversGroupViewModel = null;
            // When a driver is selected, the tree item comes from Parent and the group comes from
            // the driver itself. Both must be found, or the method does nothing.
            if (SelectedItem.IsGroup)
            {
                groupItem = SelectedItem;
                driversGroupViewModel = SelectedItem.Group;
            }
            else
            {
                if (SelectedItem.Parent != null) groupItem = SelectedItem.Parent;
                var driver = SelectedItem.Driver;
                if (driver != null) driversGroupViewModel = driver.DriversGroup;
            }
            if (groupItem == null || driversGroupViewModel == null) return;

            var driverDto = new DriverDto();
            var driverViewModel = new DriverViewModel(driverDto) { DriversGroup = driversGroupViewModel };
            // A new-driver dialog gets no unit groups, available units or tokens; those are passed
            // only when editing.
            var viewModel = new EditDriverViewModel(true, driverViewModel, null, null, null);
            var editDriverView = new EditDriverView { Model = viewModel };
            DialogHelper.ShowWindow(editDriverView, editDriverView.Model, dialogResult =>
            {
                if (dialogResult != true) return;
                // The dialog's Driver replaces the local variable. The callbacks below share that
                // variable, so they use the edited driver.
                driverViewModel = viewModel.Driver;
                // The group is changed first, and the count is raised by one at the same time,
                // without waiting for the server's reply.
                driversGroupViewModel.AddDrivers(driverViewModel);
                driversGroupViewModel.DriversCount = driversGroupViewModel.DriversCount + 1;
                DriversModel.Instance.RequestCreateDriver(driverViewModel.Driver, response =>
                {
                    // Only the Id is filled in from the reply. A missing reply leaves it at 0.
                    driverViewModel.Driver.Id = response?.Id ?? 0;
                    // The new driver is selected only if the group item has listed it by now.
                    var item = groupItem.Items?.FirstOrDefault(i => i.Driver == driverViewModel);
                    if (item != null)
                    {
                        SelectedItem = item;
                    }
                });
            });
        }

        /// <summary>
        /// This works with either a group or a driver selected. For a driver, it uses that driver's
        /// group.
        /// </summary>
        private bool CanAddDriver()
        {
            if (SelectedItem == null) return false;
            var driversGroup = SelectedItem.Group;
            var driver = SelectedItem.Driver;
            if (driver != null && driversGroup == null) driversGroup = driver.DriversGroup;
            return driversGroup != null && driversGroup.CanAddDriver && ScoutServerConnection.Instance.IsConnected;
        }

        #endregion

        #region Edit Driver
        /// <summary>
        /// Edits the selected driver. When the driver has a token, the token is requested first,
        /// and the editor opens on the UI thread once that reply arrives.
        /// </summary>
        private void EditDriver()
        {
            if (SelectedItem == null || !SelectedItem.IsDriver) return;

            var driverViewModel = SelectedItem.Driver;
            if (driverViewModel == null) return;

            if (!driverViewModel.TokenId.HasValue)
            {
                EditDriver(driverViewModel);
            }
            else
            {
                DriversModel.Instance.RequestDriverToken(driverViewModel.TokenId.Value, result =>
                {
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        EditDriver(driverViewModel);
                    });
                });
            }

        }

        /// <summary>
        /// Loads the driver's available units, then its tokens, each continuing on the UI thread.
        /// It then shows the editor and saves the driver, then its custom data, and finally updates
        /// the tree.
        /// </summary>
        private void EditDriver(DriverViewModel driverViewModel)
        {
            DriversModel.Instance.RequestDriverAvailableUnits(driverViewModel.Id).ContinueWithUi(driverAvailableUnitsCollection =>
            {
                DriversModel.Instance.RequestDriverTokens(driverViewModel.Driver).ContinueWithUi(driverTokenDtos =>
                {                    
                    // The dialog gets the unit groups stored during load, for choosing an assigned
                    // unit.
                    var viewModel = new EditDriverViewModel(false, driverViewModel, _unitGroups, driverAvailableUnitsCollection, driverTokenDtos);

                    var editDriverView = new EditDriverView { Model = viewModel };
                    DialogHelper.ShowWindow(editDriverView, viewModel, dialogResult =>
                    {
                        if (dialogResult != true) return;
                        // The original view model is kept because the next line replaces
                        // driverViewModel. The tree lookup below matches items by this original
                        // reference.
                        var editedDriver = driverViewModel;
                        driverViewModel = viewModel.Driver;
                        DriversModel.Instance.RequestUpdateDriver(driverViewModel.Driver, res =>
                        {
                            // When the driver update fails or there is no reply, the custom data
                            // is not sent and the tree stays as it was.
                            if (res == null || !res.Result) return;
                            var task = CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection
                            {
                                CustomDatas = viewModel.GetCustomData()
                            });

                            // ContinueWith runs once the custom-data task finishes, whatever its
                            // outcome. The tree change is then moved onto the UI thread.
                            task.ContinueWith(t =>
                            {
                                ThreadExtensions.BeginInvokeInUiThread(() =>
                                {
                                    // Applies the result to the tree item of the driver that was
                                    // edited, whatever is selected when it arrives.
                                    var item = DriversTreeViewModel?.SelectMany(g => g?.Items ?? Enumerable.Empty<DriverTreeItemViewModel>()).FirstOrDefault(i => i != null && i.Driver == editedDriver);
                                    if (item == null) return;
                                    // The item keeps its view model but takes the DTO returned by
                                    // the dialog.
                                    item.Driver.Driver = driverViewModel.Driver;
                                    // If the dialog assigned a unit, that unit is taken away from
                                    // every other driver in the tree.
                                    UpdateUnitAndDate(item, viewModel.DriverIdentifications.AssignedUnit, viewModel.DriverIdentifications.AssignedDateTime);
                                });
                            });
                        });
                    });
                });               
            });
        }

        private bool CanEditDriver()
        {
            if (SelectedItem == null || !SelectedItem.IsDriver) return false;
            var driverViewModel = SelectedItem.Driver;
            // Editing a driver depends on its group's CanEdit flag and on a live connection.
            return driverViewModel?.DriversGroup != null && driverViewModel.DriversGroup.CanEdit && ScoutServerConnection.Instance.IsConnected;
        }

        #endregion

        #region Delete Driver

        /// <summary>
        /// Asks for confirmation, then deletes the selected driver on the server and takes it out
        /// of its group once the deletion is confirmed.
        /// </summary>
        private void DeleteDriver()
        {
            if (SelectedItem == null) return;
            if (!SelectedItem.IsDriver) return;

            var driverViewModel = SelectedItem.Driver;
            // The driver and its item are kept so that the reply works on the driver selected when
            // the delete started, not on whatever is selected later.
            var driverItem = SelectedItem;

            var model = new DriversDeleteQuestionsViewModel();
            var view = new DriversDeleteQuestionsView { Model = model };
            model.MessageText = Resources.DriverController_DeleteDriverConfirmationText;
            model.MessageBoldText = driverViewModel?.Name;
            DialogHelper.ShowCustomMessage(global::Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle, MessageButtons.YesNo, view, success =>
            {
                if (success != true) return;
                DriversModel.Instance.RequestDeleteDriver(driverViewModel.Id, deleted =>
                {
                    if (deleted != null && deleted.Result)
                    {
                        // The item selected when the delete started is removed, if it sits
                        // under a group.
                        if (driverItem.Parent?.Group != null)
                        {
                            var driversGroup = driverItem.Parent.Group;
                            var driver = driverItem.Driver;
                            driversGroup.Drivers.Remove(driver);
                            driversGroup.DriversCount = driversGroup.DriversCount - 1;
                        }
                    }
                });
            });
        }

        private bool CanDeleteDriver()
        {
            if (SelectedItem == null) return false;
            if (!SelectedItem.IsDriver) return false;
            var driverViewModel = SelectedItem.Driver;
            // Deleting a driver depends on its group's CanDelete flag and on a live connection.
            return driverViewModel?.DriversGroup != null && driverViewModel.DriversGroup.CanDelete && ScoutServerConnection.Instance.IsConnected;
        }

        #endregion

        /// <summary>
        /// Raises CanExecuteChanged on all seven commands. This is called after any change to the
        /// selection, the connection or the tree.
        /// </summary>
        private void InvalidateCommands()
        {
            AddDriversGroupCommand.RaiseCanExecuteChanged();
            EditDriversGroupCommand.RaiseCanExecuteChanged();
            DeleteDriversGroupCommand.RaiseCanExecuteChanged();

            AddDriverCommand.RaiseCanExecuteChanged();
            EditDriverCommand.RaiseCanExecuteChanged();
            DeleteDriverCommand.RaiseCanExecuteChanged();

            ManualCheckInCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Lists the units the driver may use and lets the user pick one in a check-in dialog. The
        /// check-in is then sent, and the tree is updated when it succeeds.
        /// </summary>
        private void ManualCheckInCommandExecute()
        {
            if (SelectedItem == null || SelectedItem.IsGroup) return;
            var driverItem = SelectedItem;

            // The reply comes back on the UI thread and is worked on for the driver item selected
            // when the command started.
            DriversModel.Instance.RequestDriverAvailableUnits(driverItem.Driver.Id).ContinueWithUi(collection =>
            {
                // The dialog is not shown when there is no reply or the reply lists no units; a
                // message appears instead.
                if (collection == null || collection.Units.Length == 0)
                {
                    DialogHelper.ShowMessage(Resources.ManualCheckInView_NoAvailableUnitsText);
                    return;
                }

                var units = new List<DriverAvailableUnitViewModel>(collection.Units.Length);
                foreach (var unitId in collection.Units)
                {
                    UnitViewModel u;
                    // Unit ids that UnitsModel does not know are dropped, so the dialog can offer
                    // fewer units than the server returned.
                    if (UnitsModel.Instance.TryGetUnit(unitId, out u))
                    {
                        units.Add(new DriverAvailableUnitViewModel(u));
                    }
                }
                var availableUnits = new ObservableCollection<DriverAvailableUnitViewModel>(units);
                var viewModel = new ManualCheckInViewModel(driverItem.Driver, availableUnits);
                DialogHelper.ShowWindow(new ManualCheckInView { ViewModel = viewModel }, viewModel, dialogResult =>
                {
                    if (dialogResult != true) return;
                    DriversModel.Instance.SetDriverCheckIn(new DriverCheckinUnitRequest
                    {
                        DriverId = viewModel.DriverId,
                        UnitId = viewModel.UnitId,
                        DateTime = viewModel.CheckInDateTime
                    }, result =>
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            // A missing reply does nothing: no message and no change to the tree.
                            if (result == null) return;
                            if (result.IsSuccess)
                            {
                                if (result.CreationDateTime.HasValue)
                                {
                                    if (driverItem.AssignedDateTime.HasValue)
                                    {
                                        // An older check-in never overwrites a newer one. For
                                        // example, if the driver was assigned at 10:00 and this
                                        // check-in was created at 09:30, the tree stays as it is.
                                        if (result.CreationDateTime.Value < driverItem.AssignedDateTime.Value)
                                        {
                                            return;
                                        }
                                    }
                                }

                                // If CreationDateTime is null, the unit is still recorded but the
                                // date already shown is left as it is.
                                UpdateUnitAndDate(driverItem, viewModel.SelectedUnit, result.CreationDateTime);
                            }
                            else
                            {
                                // A failure is shown as an error only when the server gave some
                                // text.
                                if (!string.IsNullOrEmpty(result.ErrorText))
                                {
                                    DialogHelper.ShowAlertMessage(ErrorLevel.Error, result.ErrorText, null, response => { });
                                }
                            }
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Records the unit and time on the given item and clears that same unit from every
        /// other driver, so a unit appears assigned to at most one driver in the tree. Null
        /// arguments leave the matching field unchanged.
        /// </summary>
        private void UpdateUnitAndDate(DriverTreeItemViewModel item, DriverAvailableUnitViewModel unit, DateTime? dateTime)
        {
            if (item == null) return;
            if (unit != null)
            {
                item.AssignedUnit = unit;
            }

            if (dateTime.HasValue)
            {
                item.AssignedDateTime = dateTime;
            }

            // Other items are cleared only when a unit was actually assigned.
            if (unit != null)
            {
                foreach (var driver in DriversTreeViewModel)
                {
                    if (driver != null)
                    {
                        foreach (var driverItems in driver.Items)
                        {                            
                            // The scan covers the Items of each top-level entry and skips the item
                            // that was just updated.
                            if (driverItems != null && driverItems != item)
                            {
                                var itemUnit = driverItems.AssignedUnit;
                                if (itemUnit != null)
                                {
                                    // For example, if driver A holds unit 7 and driver B now
                                    // checks into unit 7, A loses both its unit and its date.
                                    if (itemUnit.UnitId == unit.UnitId)
                                    {
                                        driverItems.AssignedUnit = null;
                                        driverItems.AssignedDateTime = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool ManualCheckInCommandCanExecute()
        {
            // Check-in requires a selected driver whose group role is PositionRole.Driver or
            // above, comparing the enum values by their numeric order.
            return SelectedItem != null && !SelectedItem.IsGroup && SelectedItem.Driver.DriversGroup.Role >= PositionRole.Driver;
        }
        #endregion
    }
}
