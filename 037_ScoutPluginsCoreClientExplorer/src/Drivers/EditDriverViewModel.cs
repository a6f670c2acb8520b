/*
 * Backs the dialog for adding or editing a driver. The constructor clones the given driver, builds
 * the list of units the driver may use along with the names of the groups each unit belongs to,
 * wraps the incoming tokens, and creates the child view models the dialog binds to. OK and Cancel
 * raise Completed with true or false, and every property change on the clone re-evaluates whether
 * OK is enabled. Custom data views are fetched per type on demand, rendered on the UI thread and
 * kept in a lock-guarded dictionary, from which GetCustomData later collects the edited values.
 * The driver group's add or edit permission decides whether edit views or show-only views are
 * used.
 */
namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Client.View;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Client.DomainObjectCustomData;
    using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
    using Scout.Plugins.Core.Client.Drivers;
    using Scout.Plugins.Core.Client.DriverTokens;
    using Scout.Plugins.Core.Client.Explorer.Properties;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.CoreDomainObjects;
    using Scout.Plugins.Core.DomainObjectCustomData;
    using Scout.Plugins.Core.Drivers;

    /// <summary>
    /// The edit driver view model.
    /// </summary>
    public class EditDriverViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// The _is adding.
        /// </summary>
        private readonly bool _isAdding;

        /// <summary>
        /// The _driver information.
        /// </summary>
        private DriverInformationViewModel driverInformation;

        /// <summary>
        /// The _driver available units.
        /// </summary>
        private DriverAvailableUnitsViewModel driverAvailableUnits;

        /// <summary>
        /// The _driver identifications.
        /// </summary>
        private DriverIdentificationsViewModel driverIdentifications;

        /// <summary>
        /// The driver tokens view model.
        /// </summary>
        private DriverTokensViewModel driverTokens;

        /// <summary>
        /// The _units.
        /// </summary>
        private ObservableCollection<DriverAvailableUnitViewModel> units;

        /// <summary>
        /// The completed.
        /// </summary>
        private EventHandler<DialogResultEventArgs> completed;

        /// <summary>
        /// The header settings.
        /// </summary>
        private readonly DialogHeaderSettings headerSettings;

        /// <summary>
        /// The footer settings.
        /// </summary>
        private readonly DialogFooterSettings footerSettings;

        /// <summary>
        /// The ok command.
        /// </summary>
        private readonly DelegateCommand okCommand;

        /// <summary>
        /// The cancel command.
        /// </summary>
        private readonly DelegateCommand cancelCommand;

        /// <summary>
        /// custom data containers
        /// </summary>
        private readonly Dictionary<Guid, CustomDataViewsContainer> _customData = new Dictionary<Guid, CustomDataViewsContainer>();

        /// <summary>
        /// locker for _customData
        /// </summary>
        private readonly object _customDataLocker = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="EditDriverViewModel"/> class.
        /// </summary>
        /// <param name="isAdding">
        /// The is adding.
        /// </param>
        /// <param name="driver">
        /// The driver.
        /// </param>
        /// <param name="unitGroups">
        /// The unit groups.
        /// </param>
        /// <param name="driverAvailableUnitsCollection">
        /// The driver available units collection.
        /// </param>
        /// <param name="tokenDtos">
        /// token dtos received from server
        /// </param>
        public EditDriverViewModel(bool isAdding, DriverViewModel driver, IList<UnitGroupViewModel> unitGroups = null, DriverAvailableUnitsCollection driverAvailableUnitsCollection = null, IReadOnlyList<DriverTokenDto> tokenDtos = null)
        {
            // OK's enabled state comes from CanOk. Cancel has no condition, so it is always
            // executable.
            this.okCommand = new DelegateCommand(this.Ok, this.CanOk);
            this.cancelCommand = new DelegateCommand(this.Cancel);
            this.units = new ObservableCollection<DriverAvailableUnitViewModel>();

            // The dialog works on the result of Clone, not on the passed object. A null driver
            // leaves Driver null, and then no property handler is attached.
            this.Driver = driver?.Clone();
            if (this.Driver != null)
            {
                // Detaching before attaching keeps the handler registered at most once on this
                // instance.
                this.Driver.PropertyChanged -= this.OnDriverPropertyChanged;
                this.Driver.PropertyChanged += this.OnDriverPropertyChanged;
            }

            this._isAdding = isAdding;

            // Without unit groups this list stays empty, and both the available-units and the
            // identifications view models receive that empty list.
            var list = new ObservableCollection<DriverAvailableUnitViewModel>();
            if (unitGroups != null)
            {
                // unitGroupsDictionary maps each unit id to every group that contains it, and
                // unitsDictionary holds one view model per unit id. The unitsDictionary capacity
                // is only a size hint taken from the first group's unit count.
                var unitGroupsDictionary = new Dictionary<int, List<UnitGroupViewModel>>(unitGroups.Count);
                var unitsDictionary = new Dictionary<int, DriverAvailableUnitViewModel>(unitGroups.Count > 0 && unitGroups[0]?.Units != null ? unitGroups[0].Units.Count : 0);
                foreach (var viewModel in unitGroups)
                {
                    if (viewModel.Units != null)
                    {
                        foreach (var viewModel1 in viewModel.Units)
                        {
                            // A unit that appears in several groups gets a single view model,
                            // built from its first occurrence, while its list collects each group
                            // in turn. For example, unit 7 in groups A and then B yields one view
                            // model and the list [A, B].
                            if (!unitGroupsDictionary.ContainsKey(viewModel1.UnitId))
                            {
                                unitGroupsDictionary[viewModel1.UnitId] = new List<UnitGroupViewModel>();
                                unitsDictionary[viewModel1.UnitId] = new DriverAvailableUnitViewModel(viewModel1);
                            }

                            unitGroupsDictionary[viewModel1.UnitId].Add(viewModel);
                        }
                    }
                }

                // Only unit ids listed in driverAvailableUnitsCollection survive, in that
                // collection's order. Ids that do not appear in any group are dropped. A null
                // collection or a null Units array yields an empty list.
                var viewModels = new List<DriverAvailableUnitViewModel>((driverAvailableUnitsCollection?.Units?.Length).GetValueOrDefault(0));
                foreach (var driverAvailableUnit in driverAvailableUnitsCollection?.Units ?? new int[0])
                {
                    DriverAvailableUnitViewModel viewModel;
                    if (unitsDictionary.TryGetValue(driverAvailableUnit, out viewModel) && viewModel != null)
                    {
                        // The groups text is set only on units that pass the filter. For example,
                        // a unit in groups "North" and "South" gets "North, South".
                        viewModel.Groups = this.UnitGroupsToString(viewModel.UnitId, unitGroupsDictionary);
                        viewModels.Add(viewModel);
                    }
                }

                list = new ObservableCollection<DriverAvailableUnitViewModel>(viewModels);
            }

            // Null DTOs are skipped, and a null tokenDtos gives an empty list rather than null.
            var tokens = tokenDtos?.Where(t => t != null).Select(t => new DriverTokenViewModel(t)).ToList() ?? new List<DriverTokenViewModel>();
            if (tokens.Count == 0)
            {
                // When no tokens remain, one placeholder token carrying a not-found message is
                // shown instead of an empty list.
                tokens.Add(new DriverTokenViewModel(new DriverTokenDto()) { Data = Resources.EditView_DriverToken_NotFound });
            }

            this.DriverAvailableUnits = new DriverAvailableUnitsViewModel(list);
            // Identifications receives the same list instance as DriverAvailableUnits, together
            // with the cloned driver.
            this.DriverIdentifications = new DriverIdentificationsViewModel(list, this.Driver);
            this.DriverTokens = new DriverTokensViewModel(tokens);
            this.DriverInformation = new DriverInformationViewModel(this.Driver);
            // Here only DriverInformation's changes are routed into ViewModelPropertyChanged.
            // Custom data view models are hooked later, in GetCustomSettingsView.
            this.DriverInformation.PropertyChanged += this.ViewModelPropertyChanged;

            var title = isAdding ? Resources.EditDriverViewModel_AddTitle : Resources.EditDriverViewModel_EditTitle;

            this.headerSettings = new DialogHeaderSettings(title);
            // The dialog buttons are bound to the same command instances that InvalidateCommands
            // and OnDriverPropertyChanged refresh.
            this.footerSettings = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(this.OkCommand), DialogButton.CreateCancelButton(this.CancelCommand) });

            // Publishes the initial CanOk result to the bound buttons.
            this.InvalidateCommands();
        }

        /// <summary>
        /// The unit groups to string.
        /// </summary>
        /// <param name="unitId">
        /// The unit id.
        /// </param>
        /// <param name="unitGroupsDictionary">
        /// The unit groups dictionary.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string UnitGroupsToString(int unitId, Dictionary<int, List<UnitGroupViewModel>> unitGroupsDictionary)
        {
            // Joins the group names with ", " in the order the groups were added, which follows
            // the order of unitGroups in the constructor. A unit with no entry gets an empty
            // string.
            var builder = new StringBuilder();
            var first = true;
            List<UnitGroupViewModel> value;
            if (!unitGroupsDictionary.TryGetValue(unitId, out value))
            {
                return string.Empty;
            }

            foreach (var model in value)
            {
                if (first)
                {
                    builder.Append(model.Name);
                    first = false;
                }
                else
                {
                    builder.AppendFormat(", {0}", model.Name);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The on driver property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnDriverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the cloned driver re-queries CanOk, so the OK button
            // follows the driver's validity and error state.
            this.OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The completed event.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed
        {
            // Subscribing uses a compare-exchange loop so that concurrent subscriptions do not
            // overwrite each other. The loop combines with a snapshot and swaps the result in only
            // if the field still holds that snapshot. Otherwise it retries with the value the
            // field now holds.
            add
            {
                var previousHandler = this.completed;
                EventHandler<DialogResultEventArgs> newHandler;
                do
                {
                    newHandler = (EventHandler<DialogResultEventArgs>)Delegate.Combine(previousHandler, value);
                }
                while ((object)previousHandler != (previousHandler = System.Threading.Interlocked.CompareExchange(ref this.completed, newHandler, previousHandler)));
            }

            // Unsubscribing follows the same snapshot and compare-exchange loop, using
            // Delegate.Remove in place of Combine.
            remove
            {
                var previousHandler = this.completed;
                EventHandler<DialogResultEventArgs> newHandler;
                do
                {
                    newHandler = (EventHandler<DialogResultEventArgs>)Delegate.Remove(previousHandler, value);
                }
                while ((object)previousHandler != (previousHandler = System.Threading.Interlocked.CompareExchange(ref this.completed, newHandler, previousHandler)));
            }
        }

        /// <summary>
        /// Gets the header settings.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get { return this.headerSettings; } }

        /// <summary>
        /// Gets the footer settings.
        /// </summary>
        public DialogFooterSettings FooterSettings { get { return this.footerSettings; } }

        /// <summary>
        /// Gets the driver.
        /// </summary>
        public DriverViewModel Driver { get; }

        /// <summary>
        /// Gets or sets the driver information.
        /// </summary>
        public DriverInformationViewModel DriverInformation { get { return this.driverInformation; } set { this.driverInformation = value; } }

        /// <summary>
        /// Gets or sets the driver available units.
        /// </summary>
        public DriverAvailableUnitsViewModel DriverAvailableUnits { get { return this.driverAvailableUnits; } set { this.driverAvailableUnits = value; } }

        /// <summary>
        /// Gets or sets the driver identifications.
        /// </summary>
        public DriverIdentificationsViewModel DriverIdentifications { get { return this.driverIdentifications; } set { this.driverIdentifications = value; } }

        /// <summary>
        /// Gets or sets the driver tokens.
        /// </summary>
        public DriverTokensViewModel DriverTokens { get { return this.driverTokens; } set { this.driverTokens = value; } }

        /// <summary>
        /// Gets the units.
        /// </summary>
        public ObservableCollection<DriverAvailableUnitViewModel> Units { get { return this.units; } private set { this.units = value; } }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        private DelegateCommand OkCommand { get { return this.okCommand; } }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        private DelegateCommand CancelCommand { get { return this.cancelCommand; } }

        /// <summary>
        /// The ok.
        /// </summary>
        private void Ok()
        {
            try
            {
                // Signals acceptance with true. A handler that throws is logged rather than
                // propagated out of the command.
                this.completed?.Invoke(this, new DialogResultEventArgs(true));
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException(e);
            }
        }

        /// <summary>
        /// The can ok.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanOk()
        {
            // OK requires three things: the driver's indexer must return null for a null key, the
            // server connection must report IsConnected, and the driver must be valid. Any one
            // failing disables the button.
            return this.Driver[null] == null && ScoutServerConnection.Instance.IsConnected && this.Driver.IsValid;
        }

        /// <summary>
        /// The cancel.
        /// </summary>
        private void Cancel()
        {
            // Signals dismissal with false. Unlike Ok, an exception from a handler is not caught
            // here.
            this.completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        /// <summary>
        /// The invalidate commands.
        /// </summary>
        private void InvalidateCommands()
        {
            // Both commands are refreshed, so bound buttons re-read CanOk and the always-true
            // cancel state.
            this.OkCommand.RaiseCanExecuteChanged();
            this.CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Helper method for calling frameworkElementCallback safely
        /// </summary>
        /// <param name="callback">the actual callback</param>
        /// <param name="frameworkElement">the framework element</param>
        private static void DoFrameworkElementCallback(Action<FrameworkElement> callback, FrameworkElement frameworkElement)
        {
            // A null callback is simply skipped. A callback that throws is logged, so the
            // surrounding task continuation is not faulted by the consumer.
            try
            {
                callback?.Invoke(frameworkElement);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// returns the viewInfo belonging to the given custom data type
        /// will fetch the data from the server if not already fetched
        /// </summary>
        /// <param name="customType">the custom type guid</param>
        /// <param name="callback">callback for actual view, will be called on ui thread</param>
        public void GetCustomSettingsView(Guid customType, Action<FrameworkElement> callback)
        {
            // Without a driver there is no id to request data for, so the callback receives null
            // at once.
            if (this.Driver == null)
            {
                DoFrameworkElementCallback(callback, null);
                return;
            }

            // The flow runs in this order: the server request, then a continuation that checks the
            // response, then the UI thread, which builds and renders the container, then a
            // background task that stores the container and hooks its view model, and finally the
            // callback with the view.
            CustomDataModel.Instance.GetCustomData(new CustomDataRequest { CustomDataType = customType, DomainObjectType = CoreDomainObject.Driver, DomainObjectId = this.Driver.Id })
                .ContinueWith(task =>
                {
                    var response = task.Result;
                    // A missing response, missing custom data, or any error code other than
                    // NoError delivers null. A null ErrorCode is treated as success.
                    if (response?.CustomData == null || response.ErrorCode != null && response.ErrorCode != CustomDataErrorCode.NoError)
                    {
                        DoFrameworkElementCallback(callback, null);
                        return;
                    }

                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        // The read-only state decides whether the container takes an edit provider
                        // or only a show provider.
                        var readOnly = this.IsReadonly();
                        var container = new CustomDataViewsContainer(response, readOnly);
                        // Render runs on the UI thread because it creates the framework element
                        // the callback later receives.
                        container.Render();

                        Task.Factory.StartNew(() =>
                        {
                            // Each custom type keeps at most one container. Replacing one first
                            // detaches the old view model, so its changes stop marking this dialog
                            // changed or re-checking validity.
                            lock (this._customDataLocker)
                            {
                                CustomDataViewsContainer old;
                                if (this._customData.TryGetValue(customType, out old))
                                {
                                    if (old?.ViewInfo?.ViewModel != null)
                                    {
                                        old.ViewInfo.ViewModel.PropertyChanged -= this.ViewModelPropertyChanged;
                                    }
                                }

                                this._customData[customType] = container;
                            }

                            var viewInfo = container.ViewInfo;
                            var viewModel = viewInfo?.ViewModel;
                            if (viewModel != null)
                            {
                                // The new view model's "Changed" and "IsValid" notifications now
                                // reach ViewModelPropertyChanged.
                                viewModel.PropertyChanged += this.ViewModelPropertyChanged;
                            }

                            var view = viewInfo?.View;
                            // The view is null when rendering produced no ViewInfo, for example
                            // when the provider threw or no provider was found.
                            DoFrameworkElementCallback(callback, view);
                        });
                    });
                });
        }

        /// <summary>
        /// returns the headers of all available custom data types
        /// </summary>
        /// <returns>mapping of custom data type guid to header</returns>
        public Dictionary<Guid, string> GetCustomViewHeaders()
        {
            // Show providers are read first. When the driver is editable, edit providers are read
            // afterwards and overwrite the title for any type they share. For example, a type with
            // both providers ends up with the edit provider's title.
            var showViewProviders = CustomDataViewController.Instance.GetShowViewProvidersByDomainObjectType(CoreDomainObject.Driver);
            var headers = new Dictionary<Guid, string>();
            foreach (var showViewProvider in showViewProviders)
            {
                if (showViewProvider == null)
                {
                    continue;
                }

                // A provider that throws is logged and skipped, and the headers from the other
                // providers are still returned.
                try
                {
                    var customDataType = showViewProvider.GetCustomDataType();
                    headers[customDataType] = showViewProvider.GetTitle();
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            // A read-only driver offers only show-view types, so types with nothing but an edit
            // provider get no header.
            if (!this.IsReadonly())
            {
                var editViewProviders = CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Driver);
                foreach (var editViewProvider in editViewProviders)
                {
                    if (editViewProvider == null)
                    {
                        continue;
                    }

                    try
                    {
                        var customDataType = editViewProvider.GetCustomDataType();
                        headers[customDataType] = editViewProvider.GetTitle();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }
            }

            return headers;
        }

        /// <summary>
        /// returns the current data of the active views
        /// </summary>
        /// <returns>custom datas</returns>
        public Client.DomainObjectCustomData.CustomData[] GetCustomData()
        {
            var customDatas = new List<Client.DomainObjectCustomData.CustomData>();
            // The lock prevents this enumeration from running while a fetch replaces an entry in
            // the dictionary.
            lock (this._customDataLocker)
            {
                foreach (var pair in this._customData)
                {
                    var viewModel = pair.Value.ViewInfo?.ViewModel;
                    if (viewModel != null)
                    {
                        // Only containers with an edit provider and a rendered view model
                        // contribute. Show-only containers and views that failed to render are
                        // skipped.
                        var viewProvider = pair.Value.Editor;
                        if (viewProvider != null)
                        {
                            try
                            {
                                var coreCustomData = viewProvider.GetCustomData(viewModel);
                                if (coreCustomData == null)
                                {
                                    // A null result from the provider means that type has nothing
                                    // to save, so no entry is added for it.
                                    continue;
                                }

                                // Each entry is tagged with the driver's id and uses the
                                // dictionary key as its custom data type.
                                customDatas.Add(new Client.DomainObjectCustomData.CustomData
                                {
                                    DomainObjectType = CoreDomainObject.Driver,
                                    DomainObjectId = this.Driver.Id,
                                    CustomDataType = pair.Key,
                                    Data = coreCustomData
                                });
                            }
                            catch (Exception ex)
                            {
                                LogManager.ExceptionLog.ErrorException(ex);
                            }
                        }
                    }
                }
            }

            return customDatas.ToArray();
        }

        /// <summary>
        /// the view model changed
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event args</param>
        public void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "Changed" marks the dialog as changed. "IsValid" copies the cloned driver's
            // validity, whichever view model sent the event.
            if (e.PropertyName == "Changed")
            {
                this.IsChanged = true;
            }

            if (e.PropertyName == "IsValid")
            {
                this.IsValid = this.Driver.IsValid;
            }
        }

        /// <summary>
        /// check readonly state while content is being loaded
        /// </summary>
        /// <returns>driver is readonly</returns>
        private bool IsReadonly()
        {
            // A missing driver, or a driver without a group, counts as read-only.
            var driver = this.Driver;
            if (driver == null)
            {
                return true;
            }

            var driversGroup = driver.DriversGroup;
            // When adding, the group's CanAddDriver decides; when editing, its CanEdit decides,
            // and the result is negated. For example, editing with CanEdit false returns true,
            // which means read-only.
            return driversGroup != null ? !(this._isAdding ? driversGroup.CanAddDriver : driversGroup.CanEdit) : true;
        }

        /// <summary>
        /// container class for custom data types
        /// </summary>
        private class CustomDataViewsContainer
        {
            /// <summary>
            /// raw data loaded from server
            /// </summary>
            private readonly CustomDataResponse _customData;

            /// <summary>
            /// edit view provider
            /// </summary>
            private readonly IEditCustomDataViewProvider _editCustomDataViewProvider;

            /// <summary>
            /// show view provider
            /// </summary>
            private readonly IShowCustomDataViewProvider _showCustomDataViewProvider;

            /// <summary>
            /// initializes a new instance of the <see cref="CustomDataViewsContainer"/> class.
            /// </summary>
            /// <param name="customDataResponse">the response from the server</param>
            /// <param name="isReadOnly">is request readonly</param>
            public CustomDataViewsContainer(CustomDataResponse customDataResponse, bool isReadOnly)
            {
                // The response is stored even when it carries no custom data. In that case no
                // provider is chosen, and Render produces nothing.
                this._customData = customDataResponse;
                var customData = customDataResponse?.CustomData;
                if (customData == null)
                {
                    return;
                }

                // When the driver is editable, an edit provider is looked up first. A show
                // provider is looked up only when the driver is read-only or no edit provider
                // exists, so at most one of the two is ever set.
                IEditCustomDataViewProvider editCustomDataViewProvider = null;
                if (!isReadOnly)
                {
                    editCustomDataViewProvider = CustomDataViewController.Instance.GetEditViewProviderByCustomDataId(customData.CustomDataType);
                    this._editCustomDataViewProvider = editCustomDataViewProvider;
                }

                if (editCustomDataViewProvider != null)
                {
                    return;
                }

                var showCustomDataViewProvider = CustomDataViewController.Instance.GetShowViewProviderByCustomDataId(customData.CustomDataType);
                this._showCustomDataViewProvider = showCustomDataViewProvider;
            }

            /// <summary>
            /// renders the edit or show view
            /// </summary>
            public void Render()
            {
                // Once ViewInfo is set, further calls do nothing. A failed render leaves it null,
                // so a later call tries again.
                if (this.ViewInfo != null)
                {
                    return;
                }

                var editor = this.Editor;
                if (editor == null)
                {
                    var viewer = this.Viewer;
                    if (viewer == null)
                    {
                        return;
                    }

                    // An exception from the show provider is swallowed and leaves ViewInfo null.
                    // The caller then receives a null view.
                    try
                    {
                        this.ViewInfo = viewer.GetViewToShow(this._customData);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        // An exception from the edit provider likewise leaves ViewInfo null.
                        // GetCustomData then skips this container because it has no view model.
                        this.ViewInfo = editor.GetViewToEdit(this._customData);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// gets the editor
            /// </summary>
            public IEditCustomDataViewProvider Editor { get { return this._editCustomDataViewProvider; } }

            /// <summary>
            /// gets the viewer
            /// </summary>
            private IShowCustomDataViewProvider Viewer { get { return this._showCustomDataViewProvider; } }

            /// <summary>
            /// gets the view info
            /// </summary>
            public ViewInfo ViewInfo { get; private set; }
        }
    }

}
