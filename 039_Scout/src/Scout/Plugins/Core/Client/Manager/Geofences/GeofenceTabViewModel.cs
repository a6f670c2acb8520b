/*
 * Backs a scope tab that lists geo zone groups and their zones, with add, edit, delete, refresh,
 * import and export commands. The can-execute checks read the current scope, the connection and
 * busy flags, the last load's add permission and the role of the selected group. The loaded and
 * filtered lists live together in an immutable SearchState that is only ever replaced through
 * State, and each replacement cancels the previous state's token. Loads go through ReloadData and
 * ReloadDataInUi, which continue on the UI thread, rebuild the state through
 * LoadFavouritesInternal and restore the earlier selection by id. Edits are saved through
 * GeoZonesModel, then ReloadData(false, ...) patches the in-memory list and clears the busy state.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Infrastructure.Client;
    using Microsoft.Win32;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.IO;
    using System.Text;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Plugins.Core.Client.Manager.Scopes.Features;
    using Scout.Plugins.Core.GeoZones;
    using Scout.Plugins.Core.GeoZones.Changes;
    using Scout.Plugins.Core.Client.GeoZones;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.Scopes;

    using Geofences.DeleteQuestions;
    using Infrastructure.Client.Dialog;
    using GeofenceDialogs;
    using GeoZoneFileTransfer;

    /// <summary>
    /// Tab for showing geo zones.
    /// </summary>
    public class GeofenceTabViewModel : ViewModelBase, IScopeTabViewModel, IScopeTabUsesConnection, IScopeTabCanBeBusy, IScopeTabSupportsSearch, IScopeTabSupportsSearchAsync
    {
        /// <summary>
        /// Set only through SetCurrentScope. Null means no scope is chosen: add, import, edit,
        /// delete and export are then disabled, and a reload skips the server request.
        /// </summary>
        private IScopeInfo scopeInfo;

        /// <summary>
        /// Selected group.
        /// </summary>
        private GeoZoneGroupViewModel selectedGroup;

        /// <summary>
        /// Scope data getter.
        /// </summary>
        private readonly Func<ScopeDto[]> getScopes;

        /// <summary>
        /// Busy state.
        /// </summary>
        private ScopeTabBusyState busyState = new ScopeTabBusyState(false, Properties.Resources.UnitsModule_UnitsBusyIndicatorLoading);

        /// <summary>
        /// Event of busy state change.
        /// </summary>
        private EventHandler<ScopeTabBusyState> busyChanged;

        /// <summary>
        /// Is tab connected.
        /// </summary>
        private bool isConnected;

        /// <summary>
        /// Is tab read only.
        /// </summary>
        private bool isReadOnly;

        /// <summary>
        /// Selected item.
        /// </summary>
        private object selectedItem;

        /// <summary>
        /// Selected items.
        /// </summary>
        private ObservableCollection<object> selectedItems;

        /// <summary>
        /// Actual state.
        /// </summary>
        private volatile SearchState actualState = new SearchState(new GeoZoneGroupViewModel[] { }, new GeoZoneGroupViewModel[] { }, string.Empty, new CancellationTokenSource(), false);

        /// <summary>
        /// Add geo zone command.
        /// </summary>
        private DelegateCommand addCommand;

        /// <summary>
        /// Delete command.
        /// </summary>
        private DelegateCommand deleteCommand;

        /// <summary>
        /// Edit command.
        /// </summary>
        private DelegateCommand editCommand;

        /// <summary>
        /// Refresh command.
        /// </summary>
        private DelegateCommand refreshCommand;

        /// <summary>
        /// Import GeoZonesFiles command.
        /// </summary>
        private DelegateCommand importGeoZonesCommand;

        /// <summary>
        /// Export GeoZonesFiles command.
        /// </summary>
        private DelegateCommand exportGeoZonesCommand;

        /// <summary>
        /// True if groups can be added.
        /// </summary>
        private bool canAddGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeofenceTabViewModel"/> class
        /// </summary>
        /// <param name="getScopes">Scopes getter.</param>
        public GeofenceTabViewModel(Func<ScopeDto[]> getScopes)
            : base()
        {
            this.getScopes = getScopes;

            // All six commands must exist before the first BusyState, IsConnected, IsReadOnly or
            // SelectedItem assignment, because those setters call RaiseCanExecuteChanged on each
            // of them.
            this.AddCommand = new DelegateCommand(() => this.AddCommandAction(), () => this.AddCommandCan());
            this.DeleteCommand = new DelegateCommand(() => this.DeleteCommandAction(), () => this.DeleteCommandCan());
            this.EditCommand = new DelegateCommand(() => this.EditCommandAction(), () => this.EditCommandCan());
            // Refresh repeats the RefreshCommandCan check, so calling it directly while busy does
            // nothing.
            this.RefreshCommand = new DelegateCommand(this.Refresh, () => this.RefreshCommandCan());
            this.ExportGeoZonesCommand = new DelegateCommand(() => this.ExportGeoZonesCommandAction(), () => this.ExportGeoZonesCommandCan());
            this.ImportGeoZonesCommand = new DelegateCommand(() => this.ImportGeoZonesCommandAction(), () => this.ImportGeoZonesCommandCan());
        }

        /// <summary>
        /// Gets the title for current tab loading indicator.
        /// </summary>
        public string BusyTitle
        {
            get { return this.BusyState.BusyTitle; }
        }

        /// <summary>
        /// Gets a value indicating whether is the entity busy.
        /// </summary>
        public override bool IsBusy
        {
            get { return this.BusyState.IsBusy; }
        }

        /// <summary>
        /// Gets a busy state.
        /// </summary>
        public ScopeTabBusyState BusyState
        {
            get
            {
                return this.busyState;
            }

            private set
            {
                // There is no equality check, so every assignment notifies the view, re-evaluates
                // the commands and raises BusyChanged, even when the value is the same.
                this.busyState = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(() => this.IsBusy);
                this.RaisePropertyChanged(() => this.BusyTitle);
                // Runs after the IsBusy notification, so the can-execute checks read the new busy
                // flag.
                this.UpdateCommands();
                this.RaiseBusyChanged(value);
            }
        }

        private void RaiseBusyChanged(ScopeTabBusyState busyState)
        {
            // The handler is copied to a local, so a handler removed between the null check and
            // the call cannot cause a null invocation.
            var handler = this.busyChanged;
            if (handler != null)
            {
                handler(this, busyState);
            }
        }

        ScopeTabBusyState IScopeTabCanBeBusy.BusyState
        {
            // The interface reads the same state as the public property.
            get { return this.BusyState; }
        }

        /// <summary>
        /// Occurs when busy state changes.
        /// </summary>
        public event EventHandler<ScopeTabBusyState> BusyChanged
        {
            add { this.busyChanged += value; }
            remove { this.busyChanged -= value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is control connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }

            set
            {
                // There is no equality check, so a repeated connection callback still refreshes
                // all commands.
                this.isConnected = value;
                this.RaisePropertyChanged();
                this.UpdateCommands();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is control Read Only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            set
            {
                // Returns early when the value is unchanged, so IsEditable, which is derived from
                // this flag, is only notified on a real change.
                if (this.isReadOnly == value)
                {
                    return;
                }

                this.isReadOnly = value;

                this.RaisePropertyChanged();
                this.RaisePropertyChanged(() => this.IsEditable);

                this.UpdateCommands();
            }
        }

        /// <summary>
        /// Gets a value indicating whether is control Editable.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return !this.isReadOnly;
            }
        }

        #region Selection

        /// <summary>
        /// Gets or sets selected item.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // Maps the selection onto selectedGroup: null clears it, a group selects itself,
                // and a zone selects its GeoZoneGroup. Any other object leaves the previous group
                // in place.
                this.selectedItem = value;
                if (this.selectedItem == null)
                {
                    this.selectedGroup = null;
                }
                else if (this.selectedItem is GeoZoneGroupViewModel)
                {
                    this.selectedGroup = this.selectedItem as GeoZoneGroupViewModel;
                }
                else
                {
                    var geoZone = this.selectedItem as GeoZoneViewModel;
                    if (geoZone != null)
                    {
                        this.selectedGroup = geoZone.GeoZoneGroup;
                    }
                }

                this.RaisePropertyChanged(() => this.SelectedItem);
                this.UpdateCommands();
            }
        }

        /// <summary>
        /// Gets or sets selected items.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }

            set
            {
                // Plain assignment with no change notification. Export iterates whatever
                // collection is stored here.
                this.selectedItems = value;
            }
        }
        #endregion

        #region Items

        /// <summary>
        /// All groups of the current snapshot, before the search filter is applied.
        /// </summary>
        public IReadOnlyList<GeoZoneGroupViewModel> Items
        {
            get { return this.actualState.GetItems(); }
        }

        /// <summary>
        /// The groups the view shows. It is the same list as Items when the search text is empty.
        /// </summary>
        public IReadOnlyList<GeoZoneGroupViewModel> FilteredItems
        {
            get { return this.actualState.GetFilteredItems(); }
        }

        #endregion

        #region search

        private SearchState State
        {
            get
            {
                return this.actualState;
            }

            set
            {
                // The new state is published before the old one is cancelled. A filter still
                // running for the old state then sees cancellation and returns its unfiltered
                // input, and LoadFavouritesInternal discards that result.
                var prevState = this.actualState;
                this.actualState = value;
                if (prevState != null && !prevState.GetCancellationSource().IsCancellationRequested)
                {
                    try
                    {
                        // Exceptions thrown during Cancel, including those from registered
                        // callbacks, are routed to the exception policy so the new state is still
                        // announced.
                        prevState.GetCancellationSource().Cancel(false);
                    }
                    catch (Exception ex)
                    {
                        Infrastructure.ExceptionPolicy.Instance.HandleException(ex);
                    }
                }

                this.RaisePropertyChanged(() => this.State);
                // Items is not announced here; the view is told about FilteredItems and
                // IsSearchBusy only.
                this.RaisePropertyChanged(() => this.FilteredItems);
                this.RaisePropertyChanged(() => this.IsSearchBusy);
                this.UpdateCommands();
            }
        }

        public bool IsSearchBusy
        {
            get { return this.actualState.IsSearching; }
        }

        /// <summary>
        /// Immutable snapshot of the tab's data: all groups, the filtered groups, the search text,
        /// the cancellation source owned by this snapshot, and whether filtering is still in
        /// progress.
        /// </summary>
        private class SearchState
        {
            private readonly IReadOnlyList<GeoZoneGroupViewModel> items;

            private readonly IReadOnlyList<GeoZoneGroupViewModel> filteredItems;

            private readonly CancellationTokenSource cancellationSource;

            public SearchState(IReadOnlyList<GeoZoneGroupViewModel> items, IReadOnlyList<GeoZoneGroupViewModel> filteredItems, string text, CancellationTokenSource cancellationSource, bool isSearching)
            {
                this.items = items;
                this.filteredItems = filteredItems;
                this.Text = text;
                this.cancellationSource = cancellationSource;
                this.IsSearching = isSearching;
            }

            public IReadOnlyList<GeoZoneGroupViewModel> GetItems()
            {
                return this.items;
            }

            public IReadOnlyList<GeoZoneGroupViewModel> GetFilteredItems()
            {
                return this.filteredItems;
            }

            public string Text { get; private set; }

            public CancellationTokenSource GetCancellationSource()
            {
                return this.cancellationSource;
            }

            public bool IsSearching { get; private set; }
        }
        #endregion
        #region Commands

        /// <summary>
        /// Gets add command action.
        /// </summary>
        public DelegateCommand AddCommand
        {
            get { return this.addCommand; }
            private set { this.addCommand = value; }
        }

        /// <summary>
        /// Gets delete command action.
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return this.deleteCommand; }
            private set { this.deleteCommand = value; }
        }

        /// <summary>
        /// Gets edit command action.
        /// </summary>
        public DelegateCommand EditCommand
        {
            get { return this.editCommand; }
            private set { this.editCommand = value; }
        }

        /// <summary>
        /// Gets refresh command action.
        /// </summary>
        public DelegateCommand RefreshCommand
        {
            get { return this.refreshCommand; }
            private set { this.refreshCommand = value; }
        }

        /// <summary>
        /// Gets Import GeoZonesFiles command action.
        /// </summary>
        public DelegateCommand ImportGeoZonesCommand
        {
            get { return this.importGeoZonesCommand; }
            private set { this.importGeoZonesCommand = value; }
        }

        /// <summary>
        /// Gets Export GeoZonesFiles command action.
        /// </summary>
        public DelegateCommand ExportGeoZonesCommand
        {
            get { return this.exportGeoZonesCommand; }
            private set { this.exportGeoZonesCommand = value; }
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        private bool RefreshCommandCan()
        {
            // Only the busy flag matters, so a refresh is allowed while disconnected.
            return !this.IsBusy;
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        private bool ImportGeoZonesCommandCan()
        {
            // Import needs an idle, connected tab, a non-position scope and a scope role id of at
            // least 2.
            if (this.IsBusy || !this.IsConnected)
            {
                return false;
            }

            IScopeInfo curScope = this.scopeInfo;
            if (curScope == null || curScope.IsPosition || curScope.IsPosition)
            {
                return false;
            }

            if (!curScope.RoleId.HasValue)
            {
                return false;
            }

            return curScope.RoleId.Value >= 2;
        }

        /// <summary>
        /// Lets the user pick files, drops files that are too large or have the wrong extension and
        /// lists them, then passes the rest to GeoZoneFileProcessor. ImportComplete or ImportError
        /// finishes the operation.
        /// </summary>
        private void ImportGeoZonesCommandAction()
        {
            var failsDictionary = new Dictionary<string, string>();
            try
            {
                // Sets a non-busy state before the dialog opens, which also re-raises command
                // availability.
                this.BusyState = new ScopeTabBusyState(false, Properties.Resources.UnitsModule_UnitsBusyIndicatorLoading);
                // The dialog allows several .csv or .xml files and starts in a folder resolved
                // relative to the application's base directory.
                var openFileDlg = new OpenFileDialog
                {
                    DefaultExt = ".csv",
                    InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + @"..\output\generated",
                    Multiselect = true,
                    CheckFileExists = true,
                    Title = "Import geozones",
                    Filter = @"Geo zones files |*.csv;*.xml",
                    FilterIndex = 0,
                    RestoreDirectory = true
                };

                // ShowDialog returns a nullable bool, and anything but true counts as cancel.
                // ReloadData(false) with no callback only posts a busy reset to the UI thread.
                if (openFileDlg.ShowDialog() != true)
                {
                    this.ReloadData(false);
                    return;
                }

                var files = new List<string>();
                foreach (var fileName in openFileDlg.FileNames)
                {
                    var fileExtension = Path.GetExtension(fileName);
                    var fileLength = new FileInfo(fileName).Length;

                    // Files larger than 100,000,000 bytes are skipped. The ContainsKey guard keeps
                    // Add from throwing if the same path appears twice.
                    if (fileLength > 100000000)
                    {
                        if (!failsDictionary.ContainsKey(fileName))
                        {
                            failsDictionary.Add(fileName, Properties.Resources.GeoGroupsViewModel_WrongFileSizeWarningText);
                        }

                        continue;
                    }

                    // The comparison is ordinal and case-sensitive, so "zones.CSV" has the
                    // extension ".CSV" and is recorded as a wrong-extension file.
                    if (fileExtension != ".csv" && fileExtension != ".xml")
                    {
                        if (!failsDictionary.ContainsKey(fileName))
                        {
                            failsDictionary.Add(fileName, Properties.Resources.GeoGroupsViewModel_WrongFileExtensionWarningText);
                        }

                        continue;
                    }

                    files.Add(fileName);
                }

                // Rejected files are reported before the import starts. The remaining files are
                // imported even if the list is empty.
                if (failsDictionary.Count > 0)
                {
                    DialogHelper.ShowMessage(GetDictionaryText(failsDictionary));
                }

                var currentScope = this.scopeInfo;
                // Without a scope or a company id the method returns after the warning, and no
                // import is started.
                if (currentScope == null || !currentScope.CompanyId.HasValue)
                {
                    return;
                }

                // The processor receives the scope id and company id, plus a callback for success
                // and one for per-file failures.
                GeoZoneFileProcessor.ImportMapZoneFiles(files.ToArray(), this.ImportComplete, this.ImportError, currentScope.Id, currentScope.CompanyId.Value);
            }
            catch (Exception ex)
            {
                // Any exception thrown while preparing the import is shown after ReloadData(false)
                // has cleared the busy state on the UI thread.
                this.ReloadData(false, () => Infrastructure.Client.Dialog.DialogHelper.ShowMessage(ex.Message));
            }
        }

        private void ImportComplete()
        {
            // Passes true so the groups are fetched again from the server and the imported groups
            // appear.
            this.ReloadData(true, () => Infrastructure.Client.Dialog.DialogHelper.ShowMessage(Properties.Resources.GeoGroupsViewModel_ImportIsCompleteMessage));
        }

        private void ImportError(IDictionary<string, string> failsDictionary)
        {
            // No reload is made on failure; the failure list is shown, then the busy state is
            // cleared.
            this.ReloadData(false, () => Infrastructure.Client.Dialog.DialogHelper.ShowMessage(GetErrorsDictionaryText(failsDictionary)));
        }

        /// <summary>
        /// Builds the header text followed by one "path - reason" line per failure. A line break
        /// after the header is added only when there are entries, so an empty dictionary yields the
        /// bare header.
        /// </summary>
        private static string GetErrorsDictionaryText(IDictionary<string, string> failsDictionary)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(Properties.Resources.GeoGroupsViewModel_FinishedWithErrorsText);
            if (failsDictionary.Count > 0)
            {
                stringBuilder.AppendLine(string.Empty);
            }

            foreach (var elText in failsDictionary)
            {
                stringBuilder.AppendLine(elText.Key + " - " + elText.Value);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Produces one "path - reason" line per entry, each ending in a line break. An empty
        /// dictionary yields an empty string.
        /// </summary>
        private static string GetDictionaryText(IDictionary<string, string> failsDictionary)
        {
            var stringBuilder = new StringBuilder();

            foreach (var elText in failsDictionary)
            {
                stringBuilder.AppendLine(elText.Key + " - " + elText.Value);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        private bool ExportGeoZonesCommandCan()
        {
            // Export needs an idle, connected tab, at least one loaded group, a non-position scope
            // and at least one group with Editor rights or higher. It checks the loaded groups,
            // not the current selection.
            if (this.IsBusy || !this.IsConnected)
            {
                return false;
            }

            var currentScope = this.scopeInfo;
            if (this.Items == null || this.Items.Count <= 0)
            {
                return false;
            }
            if (currentScope == null || currentScope.IsPosition)
            {
                return false;
            }

            // Relies on the ordering of the PositionRole values, so any role ranked at or above
            // Editor passes.
            return this.Items.Any(item => item != null && item.Role >= PositionRole.Editor);
        }

        /// <summary>
        /// Exports selected geo zones.
        /// </summary>
        private async void ExportGeoZonesCommandAction()
        {
            // Busy is set with no title. It is cleared in ImportExportOperationsOnExportFinished,
            // not in this method.
            this.BusyState = new ScopeTabBusyState(true, null);
            this.RaisePropertyChanged(() => this.SelectedItem);

            var groupsToExport = new List<GeoZoneGroupViewModel>();
            var geoZones = new List<GeoZoneViewModel>();

            // Selected groups are exported whole. Selected zones are collected and grouped by
            // their group below.
            foreach (var item in this.SelectedItems)
            {
                if (item is GeoZoneGroupViewModel)
                {
                    var selectedGroup = item as GeoZoneGroupViewModel;

                    // When the first zone of a group has GeozoneId 0, the group's zones are loaded
                    // before export. Only the first entry is checked.
                    if (selectedGroup.Geozones.Count > 0 && selectedGroup.Geozones[0].GeozoneId == 0)
                    {
                        await selectedGroup.Load(null);
                    }

                    groupsToExport.Add(selectedGroup);

                    continue;
                }

                if (item is GeoZoneViewModel)
                {
                    geoZones.Add(item as GeoZoneViewModel);
                }
            }

            // Each set of selected zones becomes a clone of its group holding only those zones.
            // For example, zones A and B of group 5 and zone C of group 7 give two exported
            // groups, [A, B] and [C]. A group selected together with one of its own zones is
            // exported twice, once whole and once as a clone with that zone.
            var zones = geoZones.GroupBy(g => g.GroupId).ToList();

            foreach (var grp in zones)
            {
                var geozones = grp.Select(d => d).ToList();
                // The first zone supplies the GeoZoneGroup that is cloned.
                var selectedGeozone = grp.FirstOrDefault();
                if (selectedGeozone == null)
                {
                    continue;
                }
                var geoGroup = selectedGeozone.GeoZoneGroup.Clone();
                // The zone list is assigned on the clone, not on the group reached through
                // GeoZoneGroup.
                geoGroup.Geozones = new ObservableCollection<GeoZoneViewModel>(geozones);

                groupsToExport.Add(geoGroup);
            }

            // The list is wrapped read-only. The finish callback reports the result and clears the
            // busy state.
            GeoZoneFileProcessor.ExportGeoZoneGroups(new ReadOnlyCollection<GeoZoneGroupViewModel>(groupsToExport), this.ImportExportOperationsOnExportFinished);
        }

        private void ImportExportOperationsOnExportFinished(bool? result)
        {
            // Messages are posted to the UI thread. True shows the complete message, false shows
            // the not-complete message, and null shows nothing.
            Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (result.HasValue && result.Value)
                {
                    Infrastructure.Client.Dialog.DialogHelper.ShowMessage(Properties.Resources.GeoGroupsViewModel_ExportIsCompleteMessage);
                }

                if (result.HasValue && !result.Value)
                {
                    Infrastructure.Client.Dialog.DialogHelper.ShowMessage(Properties.Resources.GeoGroupsViewModel_ExportIsNotCompleteMessage);
                }
            });

            // Busy is cleared on the calling thread right away, without waiting for the posted
            // message.
            this.BusyState = new ScopeTabBusyState(false, null);
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        /// <returns>True if can edit else false.</returns>
        private bool EditCommandCan()
        {
            var currentScope = this.scopeInfo;

            // When a zone is selected, the role of its owning group decides. Editing needs Editor
            // rights or higher.
            return !this.IsBusy && this.IsConnected && this.selectedGroup != null && currentScope != null && !currentScope.IsPosition && this.selectedGroup.Role >= PositionRole.Editor;
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        /// <returns>True if can delete else false.</returns>
        private bool DeleteCommandCan()
        {
            var currentScope = this.scopeInfo;

            // Depends only on the selection, the scope and ManageAllRights on the selected group
            // or the zone's owning group. The busy and connection flags are not checked.
            return this.selectedItem != null && currentScope != null && !currentScope.IsPosition && this.selectedGroup != null && this.selectedGroup.Role >= PositionRole.ManageAllRights;
        }

        /// <summary>
        /// Check if command can be executed
        /// </summary>
        /// <returns>True if can add else false.</returns>
        private bool AddCommandCan()
        {
            var curScope = this.scopeInfo;
            if (!this.IsConnected || this.IsBusy || curScope == null || curScope.IsPosition)
            {
                return false;
            }

            if (!curScope.RoleId.HasValue)
            {
                return false;
            }

            // canAddGroups comes from the most recent load response, so add stays disabled until a
            // load reports permission.
            return curScope.RoleId.Value >= 2 && this.canAddGroups;
        }

        /// <summary>
        /// Action Command.
        /// </summary>
        private void DeleteCommandAction()
        {
            // Asks for confirmation, saves the deletion, then removes the item from the in-memory
            // list without fetching the groups again.
            var selectedItem = this.SelectedItem;

            if (selectedItem is GeoZoneGroupViewModel)
            {
                var geoGroup = selectedItem as GeoZoneGroupViewModel;

                var deleteGeoGroupQuestionViewModel = new DeleteGeofenceGroupQuestionViewModel
                                                          {
                                                              GroupName = geoGroup.Name,
                                                              GeofencesCount = geoGroup.GeozoneCount.ToString(CultureInfo.InvariantCulture)
                                                          };
                var deleteGeoGroupQuestionView = new DeleteGeofenceGroupQuestionView
                                                     {
                                                         Model = deleteGeoGroupQuestionViewModel
                                                     };

                // Only an explicit true result from the dialog continues; closing or cancelling
                // does nothing.
                Infrastructure.Client.Dialog.DialogHelper.ShowCustomMessage(Infrastructure.Client.Properties.Resources.DeleteConfirmationText, Infrastructure.Client.Dialog.Message.MessageButtons.saveclose, deleteGeoGroupQuestionView, result =>
                {
                    if (result != true)
                    {
                        return;
                    }

                    this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorDeleting);

                    // ReloadData(false) does not call the server. Its callback removes the group
                    // from a copy of Items, rebuilds the state, clears the selection and then
                    // resets busy.
                    Action refresh = () => this.ReloadData(false, () =>
                    {
                        var currentItems = new ObservableCollection<GeoZoneGroupViewModel>(this.Items);

                        // If the deleted group instance is no longer in Items, the list is left
                        // unchanged and the selection is kept.
                        var index = currentItems.IndexOf(geoGroup);
                        if (index < 0)
                        {
                            return;
                        }

                        currentItems.RemoveAt(index);
                        // SelectNull runs on the UI thread after the rebuilt state, with the
                        // current search reapplied, has been published.
                        Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(currentItems), this.SelectNull);
                    });

                    // The save response is ignored: the local removal runs whether or not the
                    // server reports success.
                    GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new GeozonesChangesRequest
                    {
                        DeletedGroupsIds = new[] { geoGroup.GroupId }
                    }, _ => refresh(), true);
                });
            }

            if (selectedItem is GeoZoneViewModel)
            {
                var geoZone = selectedItem as GeoZoneViewModel;

                var deleteQuestionViewModel = new DeleteGeofenceQuestionViewModel
                                                  {
                                                      GeofenceName = geoZone.Name
                                                  };
                var deleteQuestionView = new DeleteGeofenceQuestionView
                                             {
                                                 Model = deleteQuestionViewModel
                                             };

                Infrastructure.Client.Dialog.DialogHelper.ShowCustomMessage(Infrastructure.Client.Properties.Resources.DeleteConfirmationText, Infrastructure.Client.Dialog.Message.MessageButtons.saveclose, deleteQuestionView, result =>
                {
                    if (result != true)
                    {
                        return;
                    }

                    this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorDeleting);

                    Action refresh = () => this.ReloadData(false, () =>
                    {
                        // The zone is removed from the group selected when the callback runs, not
                        // from a group captured when the dialog opened.
                        var group = this.selectedGroup;
                        var geofences = group != null ? group.Geozones : null;
                        if (geofences == null)
                        {
                            return;
                        }

                        var index = geofences.IndexOf(geoZone);
                        if (index < 0)
                        {
                            return;
                        }

                        geofences.RemoveAt(index);
                        // The displayed count is decremented and clamped at zero. For example, a
                        // count of 0 becomes -1 and then 0.
                        group.GeozoneCount = group.GeozoneCount - 1;
                        if (group.GeozoneCount < 0)
                        {
                            group.GeozoneCount = 0;
                        }

                        // A new collection holding the same groups passes the reference check in
                        // LoadFavouritesInternal, so the state is rebuilt and the group is
                        // selected again.
                        var currentItems = new ObservableCollection<GeoZoneGroupViewModel>(this.Items);
                        Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(currentItems), () =>
                        {
                            this.SelectedItem = group;
                        });
                    });

                    GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new GeozonesChangesRequest
                    {
                        DeletedZonesIds = new[] { geoZone.GeozoneId }
                    }, _ => refresh(), true);
                });
            }
        }

        /// <summary>
        /// Add command action.
        /// </summary>
        private void AddCommandAction()
        {
            // Add needs a scope with a company id; otherwise nothing happens and no dialog opens.
            var currentScope = this.scopeInfo;
            if (currentScope == null)
            {
                return;
            }

            if (!currentScope.CompanyId.HasValue)
            {
                return;
            }

            var companyId = currentScope.CompanyId.Value;

            var geoGroup = new GeoZoneGroupViewModel(string.Empty);
            // Starts from an empty group with no assigned scope ids. The current scope id and true
            // mark the dialog as creating a group.
            var viewModel = new GeofenceGroupDialogViewModel(this.getScopes, new int[0], geoGroup, currentScope.Id, companyId, true);

            DialogHelper.ShowWindow(new EditGeofenceGroupView { Model = viewModel }, viewModel, dialogResult =>
            {
                if (dialogResult != true)
                {
                    return;
                }

                // The scope assignment and the group copy are taken from the dialog before any
                // server call.
                var scopeAssignment = viewModel.BuildScopesAssignment();

                var newGeoZoneGroup = viewModel.CloneGroup();

                this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorSaving);

                newGeoZoneGroup.CompanyId = companyId;

                GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new GeozonesChangesRequest
                                                                  {
                                                                      AddedGroups =
                                                                          new[]
                                                                              {
                                                                                  new GeozonesGroupCreateRequest
                                                                                      {
                                                                                          Group =
                                                                                              newGeoZoneGroup.GetGroup()
                                                                                      }
                                                                              }
                                                                  }, response =>
                {
                    // The response must report exactly one added group. Otherwise the busy state
                    // is cleared and nothing is added locally.
                    if (response == null || response.AddedGroupsInfo == null || response.AddedGroupsInfo.Length != 1)
                    {
                        this.ReloadData(false);
                        return;
                    }

                    // The server-assigned id is applied. The creator is given the Owner role
                    // locally, without reloading.
                    var groupId = response.AddedGroupsInfo[0].GroupId;
                    newGeoZoneGroup.GroupId = groupId;
                    newGeoZoneGroup.Role = PositionRole.Owner;
                    Task.Factory.StartNew(() =>
                                          {
                                              // The assignment is rebuilt with the new group id,
                                              // because the dialog built it before the id existed.
                                              scopeAssignment = new ObjectScopesAssignment(groupId, scopeAssignment.AssignedScopeIds, scopeAssignment.UnassignedScopeIds);

                                              GeoZonesModel.Instance.RequestAssignScopes(scopeAssignment, isDone =>
                                              {
                                                  this.ReloadData(false, () =>
                                                  {
                                                      // Starts from no scopes, so the group's scopes are
                                                      // the assigned ids minus the unassigned ones.
                                                      newGeoZoneGroup.AssignedScopes = this.GetGroupAssignments(new int[]{}, scopeAssignment);
                                                      var currentItems = new ObservableCollection<GeoZoneGroupViewModel>(this.Items);
                                                      // The new group is appended to a copy of the list,
                                                      // then selected once the rebuilt state is published.
                                                      currentItems.Add(newGeoZoneGroup);
                                                      Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(currentItems), () =>
                                                      {
                                                          this.SelectedItem = newGeoZoneGroup;
                                                      });
                                                  });
                                              });
                                          });
                }, true);
            });
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Updates all commands.
        /// </summary>
        private void UpdateCommands()
        {
            // Each command re-queries its can-execute method, which reads the busy, connection,
            // scope, selection and role state.
            this.AddCommand.RaiseCanExecuteChanged();
            this.EditCommand.RaiseCanExecuteChanged();
            this.DeleteCommand.RaiseCanExecuteChanged();
            this.RefreshCommand.RaiseCanExecuteChanged();
            this.ExportGeoZonesCommand.RaiseCanExecuteChanged();
            this.ImportGeoZonesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reloads data or completes an operation and resets the busy state.
        /// </summary>
        /// <param name="reload">True to reload the groups.</param>
        /// <param name="callback">Callback invoked after completion when not reloading.</param>
        private void ReloadData(bool reload, Action callback = null)
        {
            // Without reload, nothing is fetched. The callback runs on the UI thread, then busy is
            // cleared.
            if (!reload)
            {
                this.ReloadDataInUi(false, () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }

                    this.BusyState = new ScopeTabBusyState(false, null);
                    this.UpdateCommands();
                });
                return;
            }

            // With reload, busy is shown while the groups are fetched. The try block only covers
            // starting the request, because the continuations run later and outside it.
            this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorLoading);
            try
            {
                // ResetBusyState is the completion callback. It runs after the selection has been
                // restored.
                this.ReloadDataInUi(true, this.ResetBusyState);
            }
            catch (Exception ex)
            {
                this.BusyState = new ScopeTabBusyState(false, null);
                Infrastructure.ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        /// <summary>
        /// Reload data.
        /// </summary>
        private void ReloadDataInUi(bool reload, Action loadedCallback)
        {
            var currentScope = this.scopeInfo;
            // Also taken when no scope is set, so the callback still runs and a reload request
            // still clears the busy state.
            if (!reload || currentScope == null)
            {
                Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (loadedCallback != null)
                    {
                        loadedCallback();
                    }
                });
                return;
            }

            // The old selection is kept so it can be found again by id among the newly loaded
            // instances.
            object selectedItem = null;
            if (this.SelectedItem is GeoZoneGroupViewModel)
            {
                selectedItem = this.SelectedItem as GeoZoneGroupViewModel;
            }

            if (this.SelectedItem is GeoZoneViewModel)
            {
                selectedItem = this.SelectedItem as GeoZoneViewModel;
            }

            // A position scope asks for its own groups; any other scope asks for the scope's
            // groups.
            var request = currentScope.IsPosition ? GeoZonesModel.Instance.RequestPositionGeoGroups(currentScope.Id) : GeoZonesModel.Instance.RequestScopeGeoGroups(currentScope.Id);

            Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(request, groups =>
            {
                // A null response, or one without groups, becomes an empty list. The add
                // permission is kept when a response exists.
                groups = groups ?? new GeoZonesCollectionViewModel(false, new GeoZoneGroupViewModel[0]);
                if (groups.Groups == null)
                {
                    groups = new GeoZonesCollectionViewModel(groups.CanAddGroups, new GeoZoneGroupViewModel[0]);
                }

                // The only place that updates the add permission. The commands pick it up when the
                // busy state is reset.
                this.canAddGroups = groups.CanAddGroups;

                var items = new ObservableCollection<GeoZoneGroupViewModel>(groups.Groups);

                Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(items), () =>
                {
                    var group = selectedItem as GeoZoneGroupViewModel;

                    if (group != null)
                    {
                        // Groups are matched by GroupId because the loaded view models are new
                        // instances.
                        var loadedGroup = items.FirstOrDefault(item => item.GroupId == group.GroupId);

                        if (loadedGroup != null)
                        {
                            this.SelectedItem = loadedGroup;
                        }
                    }
                    var geofence = selectedItem as GeoZoneViewModel;
                    if (geofence != null)
                    {
                        var geofenceId = geofence.GeozoneId;
                        var groupId = geofence.GroupId;

                        // For a zone selection, the owning group is found by id, its zones are
                        // loaded, and then the zone is searched by GeozoneId.
                        var loadedGroup = items.FirstOrDefault(item => item.GroupId == groupId);

                        if (loadedGroup != null)
                        {
                            Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(loadedGroup.Load(null), () =>
                            {
                                var loadedGeofence = loadedGroup.Geozones.FirstOrDefault(gZone => gZone.GeozoneId == geofenceId);

                                if (loadedGeofence != null)
                                {
                                    // The group is selected first and then the zone. If the zone
                                    // no longer exists, only the group stays selected.
                                    this.SelectedItem = loadedGroup;
                                    this.SelectedItem = loadedGeofence;
                                }
                                else
                                {
                                    this.SelectedItem = loadedGroup;
                                }

                                if (loadedCallback != null)
                                {
                                    loadedCallback();
                                }
                            });
                            // Returns so loadedCallback is not run twice; in this branch it runs
                            // inside the Load continuation.
                            return;
                        }
                    }

                    // Reached for a group selection, no selection, or a zone whose group is gone.
                    if (loadedCallback != null)
                    {
                        loadedCallback();
                    }
                });
            });
        }

        /// <summary>
        /// Replaces the items and reapplies the current search.
        /// </summary>
        /// <param name="items">New items.</param>
        /// <returns>Async task.</returns>
        private Task LoadFavouritesInternal(ObservableCollection<GeoZoneGroupViewModel> items)
        {
            // Passing the list already held does nothing, and the returned task completes at once.
            // Callers pass a new collection, so this only applies to that exact instance.
            if (ReferenceEquals(this.Items, items))
            {
                return Task.Factory.StartNew(() => { });
            }

            var oldState = this.State;
            SearchState newState;
            if (string.IsNullOrEmpty(oldState.Text))
            {
                // With no search text, the new items are shown unfiltered and no search is marked
                // as running.
                newState = new SearchState(items, items, string.Empty, new CancellationTokenSource(), false);
            }
            else
            {
                // With search text, the state is published first with all items and IsSearching
                // true, so the view shows everything until filtering finishes.
                newState = new SearchState(items, items, oldState.Text, new CancellationTokenSource(), true);
            }

            if (newState.IsSearching)
            {
                this.State = newState;
                return Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(FilterExisting(newState.GetItems(), newState.Text, newState.GetCancellationSource().Token), filteredSet =>
                {
                    var actual = this.State;
                    // A newer state, from another reload or search, makes this result stale, so it
                    // is dropped.
                    if (actual != newState)
                    {
                        return;
                    }

                    // The finished state keeps the same cancellation source, so a later
                    // replacement can still cancel it.
                    newState = new SearchState(actual.GetItems(), filteredSet, actual.Text, actual.GetCancellationSource(), false);
                    this.State = newState;
                });
            }

            // In the non-search case, the state is published through BeginInvokeInUiThread from a
            // task. Callers continue on that task with ContinueWithUi.
            return Task.Factory.StartNew(() => Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() => this.State = newState));
        }

        private void ResetBusyState()
        {
            // Used as the completion callback of a full reload.
            this.BusyState = new ScopeTabBusyState(false, null);
            this.UpdateCommands();
        }
        #endregion

        #region IScopeTabViewModel methods

        /// <summary>
        /// Sets chosen scope.
        /// </summary>
        /// <param name="scopeInfo">Chosen scope.</param>
        void IScopeTabViewModel.SetCurrentScope(IScopeInfo scopeInfo)
        {
            // Only stores the scope: no reload starts and the commands are not re-evaluated.
            // Callers follow with Refresh or another state change.
            this.scopeInfo = scopeInfo;
        }

        /// <summary>
        /// Refreshes geo zones.
        /// </summary>
        public void Refresh()
        {
            // Ignored while busy, so overlapping reloads are not started from here.
            if (!this.RefreshCommandCan())
            {
                return;
            }
            this.ReloadData(true);
        }

        #endregion

        #region IScopeTabUsesConnection methods

        /// <summary>
        /// Callback for connection state change.
        /// </summary>
        /// <param name="isConnected">Connection state.</param>
        void IScopeTabUsesConnection.OnConnectionChanged(bool isConnected)
        {
            // The IsConnected setter also re-evaluates every command.
            this.IsConnected = isConnected;
        }
        #endregion

        #region IScopeTabSupportsSearch methods

        /// <summary>
        /// Gets literal for "Search" textbox.
        /// </summary>
        string IScopeTabSupportsSearch.SearchPlaceholderText
        {
            get
            {
                return Properties.Resources.GeofenceTabViewModel_SearchPlaceholderText;
            }
        }

        /// <summary>
        /// Sets text seachTextString.
        /// </summary>
        /// <param name="text">Search text.</param>
        void IScopeTabSupportsSearch.SetFullTextSearch(string text)
        {
            ((IScopeTabSupportsSearchAsync)this).SetFullTextSearchAsync(text);
        }

        /// <summary>
        /// Sets text seachTextString asynchronously.
        /// </summary>
        /// <param name="text">Search text.</param>
        /// <returns>Async task.</returns>
        async Task IScopeTabSupportsSearchAsync.SetFullTextSearchAsync(string text)
        {
            SearchState state = null;
            var oldState = this.State;
            var oldText = oldState.Text;

            // Empty text resets the filter to all items.
            if (string.IsNullOrEmpty(text))
            {
                state = new SearchState(oldState.GetItems(), oldState.GetItems(), text, new CancellationTokenSource(), false);
            }
            else if (!text.Equals(oldText, StringComparison.OrdinalIgnoreCase))
            {
                var items = oldState.GetItems();
                // If the previous filter was still running its result was not final, so narrowing
                // starts from all items instead.
                var oldSearchResult = oldState.IsSearching ? oldState.GetItems() : oldState.GetFilteredItems();
                state = new SearchState(items, oldSearchResult, text, new CancellationTokenSource(), true);
            }

            // The searching state is not published before the await; only the finished state is
            // assigned to State.
            if (state != null)
            {
                var result = await SearchAsync(state.GetItems(), state.GetFilteredItems(), text, oldText, state.GetCancellationSource().Token);
                // A cancelled token makes the unfiltered items the result.
                this.State = new SearchState(state.GetItems(), state.GetCancellationSource().IsCancellationRequested ? state.GetItems() : result, state.Text, state.GetCancellationSource(), false);
            }
        }

        /// <summary>
        /// Picks which list to filter. When the new text starts with the old one, for example "ab"
        /// then "abc", the previous result is narrowed. StartsWith here is case-sensitive and
        /// culture-sensitive, so "Ab" then "abc" filters the full set again.
        /// </summary>
        private static async Task<IReadOnlyList<GeoZoneGroupViewModel>> SearchAsync(IReadOnlyList<GeoZoneGroupViewModel> initialSet, IReadOnlyList<GeoZoneGroupViewModel> oldSearchResult, string text, string oldText, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(text))
            {
                return initialSet;
            }

            if (!string.IsNullOrEmpty(oldText) && text.StartsWith(oldText))
            {
                return await FilterExisting(oldSearchResult, text, cancellationToken);
            }

            return await FilterExisting(initialSet, text, cancellationToken);
        }

        /// <summary>
        /// Keeps groups whose Name contains the text, ignoring case. For example, "North Yard" with
        /// id 1 and "South" with id 2, searched for "yard", give only the first. The method has no
        /// await, so it runs to completion on the caller's thread.
        /// </summary>
        private static async Task<IReadOnlyList<GeoZoneGroupViewModel>> FilterExisting(IReadOnlyList<GeoZoneGroupViewModel> initialSet, string text, CancellationToken cancellationToken)
        {
            var searchResultByGroup = new Dictionary<int, GeoZoneGroupViewModel>();
            foreach (var item in initialSet)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // When cancelled, the unfiltered input is returned instead of a partial
                    // result.
                    return initialSet;
                }

                var idx = item.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase);
                if (idx != -1)
                {
                    // Keyed by GroupId, so groups sharing an id keep only the last one. The output
                    // order is the dictionary's enumeration order.
                    searchResultByGroup[item.GroupId] = item;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return initialSet;
            }

            return searchResultByGroup.Select(x => x.Value).ToArray();
        }

        #endregion

        #region Geozones

        /// <summary>
        /// Applies an assignment to the current scope ids. Unassigned ids are removed first and
        /// assigned ids added after, so an id in both lists ends up assigned. For example, current
        /// {1, 2} with {2} unassigned and {3} assigned gives {1, 3}. A null assignment returns the
        /// input as it is.
        /// </summary>
        private int[] GetGroupAssignments(int[] currentAssignedScopeIds, ObjectScopesAssignment scopesAssignment)
        {
            if (scopesAssignment == null)
            {
                return currentAssignedScopeIds;
            }
            var scopesHash = currentAssignedScopeIds != null ? new HashSet<int>(currentAssignedScopeIds) : new HashSet<int>();

            if (scopesAssignment.UnassignedScopeIds != null)
            {
                foreach (var id in scopesAssignment.UnassignedScopeIds)
                {
                    scopesHash.Remove(id);
                }
            }

            if (scopesAssignment.AssignedScopeIds != null)
            {
                foreach (var id in scopesAssignment.AssignedScopeIds)
                {
                    scopesHash.Add(id);
                }
            }

            return scopesHash.ToArray();
        }

        private void SelectNull()
        {
            // Used as a continuation after a group is deleted.
            this.SelectedItem = null;
        }

        #endregion

        private void EditCommandAction()
        {
            var selectedItem = this.SelectedItem;

            // A group opens the group dialog. Anything else is cast to a zone, and a null result
            // is ignored in ChangeGeoZone.
            if (selectedItem is GeoZoneGroupViewModel)
            {
                var geoGroup = selectedItem as GeoZoneGroupViewModel;
                this.ChangeGeoGroup(geoGroup);
                return;
            }

            var geozone = selectedItem as GeoZoneViewModel;
            this.ChangeGeoZone(geozone);
        }

        private void ChangeGeoZone(GeoZoneViewModel geoZone)
        {
            if (geoZone == null)
            {
                return;
            }

            // Only the name is prefilled and only the name is applied from this dialog.
            var viewModel = new EditNameAndDescriptionViewModel(Properties.Resources.GeogroupViewModel_EditGeoZoneTitle, Properties.Resources.GeogroupViewModel_EditGeoZoneTitle)
                            {
                                Name = geoZone.Name
                            };

            var view = new EditNameAndDescriptionView
                       {
                           Model = viewModel
                       };

            Infrastructure.Client.Dialog.DialogHelper.ShowWindow(view, viewModel, dialogResult =>
            {
                if (dialogResult != true)
                {
                    return;
                }

                // The saved zone is a clone of the zone data with just the new name.
                var updatedGeoZone = geoZone.GetGeozone().Clone();
                updatedGeoZone.Name = viewModel.Name;

                this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorSaving);

                GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new GeozonesChangesRequest
                                                                  {
                                                                      UpdatedZones = new[]
                                                                                         {
                                                                                             updatedGeoZone
                                                                                         }
                                                                  }, response => this.ReloadData(false, () =>
                {
                    // A new view model replaces the old one in the selected group's zone list. If
                    // the old one is not found, the list and selection stay unchanged.
                    var item = new GeoZoneViewModel(updatedGeoZone);
                    var group = this.selectedGroup;
                    item.GeoZoneGroup = group;
                    var geofences = group != null ? group.Geozones : null;
                    if (geofences != null)
                    {
                        var index = geofences.IndexOf(geoZone);
                        if (index >= 0)
                        {
                            geofences[index] = item;
                            var currentItems = new ObservableCollection<GeoZoneGroupViewModel>(this.Items);
                            Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(currentItems), () =>
                            {
                                // Runs after the rebuilt state is published, so the new item
                                // exists in the shown list.
                                this.SelectedItem = item;
                            });
                        }
                    }
                }), true);
            });
        }

        private void ChangeGeoGroup(GeoZoneGroupViewModel geoGroup)
        {
            if (geoGroup == null)
            {
                return;
            }

            var currentScope = this.scopeInfo;
            if (currentScope == null)
            {
                return;
            }

            // Uses the scope's company id, falling back to the group's own.
            var companyId = currentScope.CompanyId ?? geoGroup.CompanyId;

            this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorLoading);

            // The current scope ids are fetched, or taken from the group's stored value, before
            // the dialog opens. Busy is cleared once they arrive.
            this.RequestAssignedScopes(geoGroup, assignedScopeIds =>
            {
                this.BusyState = new ScopeTabBusyState(false, null);

                // No scope id and false are passed when editing, while add passes the current
                // scope id and true.
                var viewModel = new GeofenceGroupDialogViewModel(this.getScopes, assignedScopeIds, geoGroup, null, companyId, false);

                DialogHelper.ShowWindow(new EditGeofenceGroupView { Model = viewModel }, viewModel, dialogResult =>
                {
                    if (dialogResult != true)
                    {
                        return;
                    }

                    var updatedGeoGroup = viewModel.CloneGroup();

                    var scopesAssignment = viewModel.BuildScopesAssignment();

                    this.BusyState = new ScopeTabBusyState(true, Properties.Resources.UnitsModule_UnitsBusyIndicatorSaving);

                    GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new GeozonesChangesRequest
                    {
                        UpdatedGroups = new[]
                                                                 {
                                                                     updatedGeoGroup.GetGroup()
                                                                 }
                    }, response =>
                    {
                        // The scope assignment runs on a background task after the save. The save
                        // response is not inspected.
                        Task.Factory.StartNew(() =>
                        {
                            scopesAssignment = new ObjectScopesAssignment(geoGroup.GroupId, scopesAssignment.AssignedScopeIds, scopesAssignment.UnassignedScopeIds);

                            GeoZonesModel.Instance.RequestAssignScopes(scopesAssignment, isDone =>
                            {
                                this.ReloadData(false, () =>
                                {
                                    var newItem = updatedGeoGroup;
                                    // The group's stored scopes are merged with the assignment.
                                    // Role, zone count and zones are carried over from the old
                                    // instance.
                                    newItem.AssignedScopes = this.GetGroupAssignments(geoGroup.AssignedScopes, scopesAssignment);
                                    newItem.Role = geoGroup.Role;
                                    newItem.GeozoneCount = geoGroup.GeozoneCount;
                                    newItem.Geozones = geoGroup.Geozones;

                                    // Each zone is pointed at the new group object, so selecting a
                                    // zone resolves to the updated group.
                                    foreach (var item in newItem.Geozones)
                                    {
                                        if (item != null)
                                            item.GeoZoneGroup = newItem;
                                    }
                                    var currentItems = new ObservableCollection<GeoZoneGroupViewModel>(this.Items);
                                    // If the old instance is no longer in Items, the updated group
                                    // is not inserted and the selection stays unchanged.
                                    var index = currentItems.IndexOf(geoGroup);
                                    if (index >= 0)
                                    {
                                        currentItems[index] = newItem;
                                    }
                                    Infrastructure.Client.Async.ThreadExtensions.ContinueWithUi(this.LoadFavouritesInternal(currentItems), () =>
                                    {
                                        if (index >= 0)
                                        {
                                            this.SelectedItem = newItem;
                                        }
                                    });
                                });
                            });
                        });
                    }, true);
                });
            });
        }

        private void RequestAssignedScopes(GeoZoneGroupViewModel group, Action<int[]> callback)
        {
            // Without a callback there is nothing to deliver, so no request is made.
            if (callback == null)
            {
                return;
            }

            if (group == null)
            {
                callback(new int[0]);
                return;
            }

            // Stored scope ids are reused. Otherwise they are requested once and saved on the
            // group, with a null response treated as an empty array.
            var assignedScopeIds = group.AssignedScopes;
            if (assignedScopeIds == null)
            {
                GeoZonesModel.Instance.RequestAssignedScopes(
                    group.GroupId,
                    assignedScopesResponse =>
                    {
                        var assignedScopes = assignedScopesResponse != null ? assignedScopesResponse.AssignedScopes : null;
                        if (assignedScopes == null)
                        {
                            assignedScopes = new int[0];
                        }
                        group.AssignedScopes = assignedScopes;
                        callback(assignedScopes);
                    });
            }
            else
            {
                callback(assignedScopeIds);
            }
        }
    }
}
