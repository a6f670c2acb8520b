/*
 * Backs a scope tab that lists the terminals of the selected scope or position as
 * ScopeTerminalViewModel rows, and runs add, edit, bulk add, delete, share, move, mass edit,
 * company assignment, profile download and export actions on them. A full refresh asks
 * TerminalsModel for the scope's units, fills each new row with company names, license info and
 * optional spam counts, and only then swaps in a new Items collection; online sensor data arrives
 * later on the same row objects. Actions open wizards or dialogs, patch Items locally inside
 * ReloadTerminals callbacks, and report their changes through the shared CoreScopeContext, whose
 * unit events this tab also handles. Two caches are shared across these paths: each row's
 * AssignedScopes and the tab-wide unpluggedUnits array, which LoadItems clears and the edit,
 * delete and notification paths rebuild. Commands re-check their Can methods whenever the busy,
 * connection, read-only, selection or Items state changes.
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text;
    using Microsoft.Win32;
    using Scout.Infrastructure;
    using Scout.Infrastructure.Authorization;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Client.Dialog.Message;
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Infrastructure.Devices;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Billings;
    using Scout.Plugins.Core.Client.Billings;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Scopes.Features;
    using Scout.Plugins.Core.Client.OnlineData;
    using Scout.Plugins.Core.Client.Scopes;
    using Scout.Plugins.Core.Client.Terminals;
    using Scout.Plugins.Core.Client.TimeZone;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.OnlineData;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Sensors;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.TerminalSpams;
    using Scout.Plugins.Core.Units;
    using ScopeTabs;
    using AddManyTerminalsDialogs;
    using AssignFinishPages;
    using AssignTerminalsViewModels;
    using AssignWelcomePages;
    using AssignWizards;
    using EditManyPages;
    using FinishPageViewModels;
    using ScopeSearchWizard;
    using ScopesSharingWizard;
    using ScopesWizardState;
    using ShareWelcomePages;
    using TerminalEditing;

    public class TerminalTabViewModel : ViewModelBase, IScopeTabViewModel, IScopeTabSupportsSearch, IScopeTabUsesConnection, IScopeTabCanBeBusy
    {
        /// <summary>
        /// Invoked each time an edit or add dialog opens, so each dialog gets the unit types
        /// current at that moment rather than a list captured at construction.
        /// </summary>
        private readonly Func<UnitTypeDto[]> GetUnitTypes;
        /// <summary>
        /// Passed unchanged to every terminal edit dialog and to the bulk add dialog.
        /// </summary>
        private readonly OlsonTimeZoneViewModel[] availableTimeZones;

        // IScopeTabViewModel.SetCurrentScope
        private IScopeInfo currentScopeInfo;
        /// <summary>
        /// Handed to the wizards and dialogs as a delegate; this class never invokes it itself, so
        /// scopes are read only when those dialogs ask for them.
        /// </summary>
        private readonly Func<ScopeDto[]> GetScopes;
        /// <summary>
        /// Shared hub: this tab subscribes to its unit events in the constructor and raises unit
        /// and terminal notifications on it after its own edits.
        /// </summary>
        private readonly ScopeTabs.CoreScopeContext coreContext;
        /// <summary>
        /// False from SetCurrentScope until OnItemsRefreshed runs at the end of a full refresh.
        /// While it is false, all four profile notification handlers return at once, so events are
        /// ignored until the current scope's rows have been loaded.
        /// </summary>
        private bool isScopeAlreadyChanged;
        /// <summary>
        /// Cache of unplugged units that the edit dialogs receive. Null means not loaded:
        /// PrepareUnpluggedUnits then fetches it, and LoadItems sets it back to null whenever a
        /// scope's terminals arrive. The add, edit, delete and notification paths replace it with
        /// rebuilt arrays instead of editing it in place.
        /// </summary>
        private UnitDto[] unpluggedUnits;

        // busy indicator
        private ScopeTabBusyState busyState;

        /// <summary>
        /// Raised by the BusyState setter on every assignment, even when the new state matches the
        /// old one.
        /// </summary>
        public event EventHandler<ScopeTabBusyState> BusyChanged;

        /// <summary>
        /// Starts as the plain caption set in the constructor. LoadSpamDays replaces it with a
        /// counted caption when spam counting is on.
        /// </summary>
        private string spamDaysHeader;

        /// <summary>
        /// Builds the tab with an empty Items list and no current scope. No terminals are loaded
        /// until a scope is set and a refresh runs. Every command is created before the first
        /// UpdateCommands call, because UpdateCommands calls RaiseCanExecuteChanged on each command
        /// and would throw on a null one.
        /// </summary>
        public TerminalTabViewModel(ScopeTabs.CoreScopeContext coreContext, 
            Func<UnitTypeDto[]> getUnitTypes, 
            Func<ScopeDto[]> getScopes, 
            OlsonTimeZoneViewModel[] availableTimeZones)
        {
            this.busyState = new ScopeTabBusyState(false, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            this.GetUnitTypes = getUnitTypes;
            this.availableTimeZones = availableTimeZones;

            this.GetScopes = getScopes;
            this.coreContext = coreContext;

            this.AddCommand = new DelegateCommand(this.OnAddCommand, this.CanAdd);
            this.AddGroupCommand = new DelegateCommand(this.OnAddGroupCommand, this.CanAdd);
            this.DeleteCommand = new DelegateCommand(this.OnDeleteCommand, this.CanDelete);
            this.EditCommand = new DelegateCommand(this.OnEditCommand, this.CanEdit);
            this.EditManyCommand = new DelegateCommand(this.OnEditManyCommand, this.CanEditMany);
            this.RefreshCommand = new DelegateCommand(this.OnRefreshCommand, this.CanRefresh);
            this.ShareCommand = new DelegateCommand(this.OnShareCommand, this.CanShare);
             this.MoveCommand = new DelegateCommand(this.OnMoveCommand, this.CanMove);
            this.DownloadTerminalsProfilesCommand = new DelegateCommand(this.OnDownloadTerminalsProfilesCommand, this.CanDownloadTerminalsProfiles);
            this.ExportTerminalsToXlsCommand = new DelegateCommand(this.OnExportTerminalsToXlsCommand, this.CanExportTerminalsToXls);
            this.OlapDeviceExportCommand = new DelegateCommand(this.OnOlapDeviceExportCommand, this.CanOlapDeviceExport);
            this.AssignTerminalsToCompanyCommand = new DelegateCommand(this.OnAssignTerminalsToCompanyCommand, this.CanAssignTerminalsToCompany);

            // The null-conditional call makes a missing session count as non-admin, because a null
            // compared with true gives false.
            this.IsUserAdmin = ScoutServerConnection.Instance.CurrentSession?.IsAdmin() == true;
            // Spam counts load only when both conditions hold; comparing IsXl with true means a
            // null value also turns counting off. This flag and IsUserAdmin are set only here, so
            // they stay fixed for the tab's lifetime.
            this.IsSpamCountingOn = this.IsUserAdmin && (ScopesModel.Instance.IsXl == true);

            this.SpamDaysHeader = "Spam Days";

            this.UpdateCommands();

            // event subscription
            coreContext.ChangedUnitTerminal += this.OnChangedUnitTerminal;
            // Every unit event handler below returns early until isScopeAlreadyChanged is true, so
            // events raised before the first refresh of the current scope are dropped.
            coreContext.CreatedUnits += this.OnCreatedUnits;
            coreContext.ChangedUnits += this.OnChangedUnits;
            coreContext.DeletedUnits += this.OnDeletedUnits;

            // set init values
            this.Items = new ObservableCollection<ScopeTerminalViewModel>();
        }

        #region Profile notifications

        /// <summary>
        /// Sent when a unit has been deleted. Unit was deleted from profile, we have to delete it from list, too.
        /// </summary>
        /// <param name="deletedUnits"> The sent <see cref="UnitDto"/>. </param>
        private void OnDeletedUnits(IReadOnlyList<UnitDto> deletedUnits)
        {
            // Rows that belong to a scope not yet refreshed are not patched; see
            // isScopeAlreadyChanged.
            if (!this.isScopeAlreadyChanged)
            {
                return;
            }

            if (deletedUnits == null)
            {
                return;
            }

            // Keyed by UnitId so each row needs a single lookup. Null entries are skipped, and a
            // repeated id keeps its last entry.
            Dictionary<int, UnitDto> units = new Dictionary<int, UnitDto>();
            foreach (var unit in deletedUnits)
            {
                if (unit ==null)
                {
                    continue;
                }

                units[unit.UnitId] = unit;
            }

            // Walks by index because matching rows are replaced at the same position, which keeps
            // the list order and the grid position of each row.
            for (int i = 0; i < this.Items.Count; i++)
            {
                var tvm = this.Items[i];

                if (tvm == null ||
                    tvm.Terminal == null ||
                    tvm.Unit == null)
                {
                    continue;
                }

                if (!units.ContainsKey(tvm.Unit.UnitId))
                {
                    continue;
                }

                // Clears the unit on the row's existing TerminalDto in place, so every other
                // holder of that DTO object also sees the terminal without a unit.
                tvm.Terminal.Unit = null;// remove unit

                // The row is replaced rather than edited, so the collection raises a replace
                // notification and the new row builds its display from the unit-less terminal.
                // Only AssignedScopes is copied over; the company, license, spam and online data
                // of the old row are not copied to the new one.
                var newItem = new ScopeTerminalViewModel(new UnitViewModel(tvm.Terminal) { AssignedScopes = tvm.AssignedScopes });
                this.Items[i] = newItem;
            }

            // With refresh false no server request is made. On the UI thread it re-raises
            // FullTextSearch, fires SortNeeded and clears the busy state, so filtering and sorting
            // take in the replaced rows.
            this.ReloadTerminals(refresh: false);
        }


        /// <summary>
        /// Sent when a unit has been created.
        /// </summary>
        /// <param name="createdUnits"> The sent <see cref="UnitDto"/>. </param>
        private void OnCreatedUnits(IReadOnlyList<UnitDto> createdUnits)
        {
            if (!this.isScopeAlreadyChanged)
            {
                return;
            }

            // Read once into a local so the check and the later use of Id see the same scope
            // object.
            var scopeInfo = this.currentScopeInfo;
            if (scopeInfo == null)
            {
                return;
            }

            if (createdUnits == null)
            {
                return;
            }

            // Created units are appended to the unplugged cache that edit dialogs offer.
            // PrepareUnpluggedUnits first fetches that cache for the current scope if it is not
            // loaded, so this callback may run only after a server reply.
            this.PrepareUnpluggedUnits(scopeInfo.Id, unpluggedUnits =>
            {
                var rebuiltUnpluggedUnits = new List<UnitDto>(unpluggedUnits ?? new UnitDto[0]);
                // Only units with new ids are appended. For example, a cache holding ids 4 and 7,
                // with created units 7 and 9, becomes 4, 7, 9. The rows in Items are not touched.
                var unpluggedUnitIds = new HashSet<int>(rebuiltUnpluggedUnits.Select(unit => unit.UnitId));

                foreach (var unit in createdUnits)
                {
                    if (unit != null && !unpluggedUnitIds.Contains(unit.UnitId))
                    {
                        rebuiltUnpluggedUnits.Add(unit);
                    }
                }

                // When a fetch happened, this replaces the array PrepareUnpluggedUnits stored a
                // moment earlier with the extended copy.
                this.unpluggedUnits = rebuiltUnpluggedUnits.ToArray();
            });
        }

        /// <summary>
        /// Sent when unit has been changed
        /// </summary>
        /// <param name="changedUnits"> The changed <see cref="UnitDto"/>. </param>
        private void OnChangedUnits(IReadOnlyList<UnitDto> changedUnits)
        {
            if (!this.isScopeAlreadyChanged)
            {
                return;
            }

            if (changedUnits == null)
            {
                return;
            }

            // The same id index as in OnDeletedUnits: null entries are skipped and a repeated id
            // keeps its last entry.
            Dictionary<int, UnitDto> units = new Dictionary<int, UnitDto>();
            foreach (var unit in changedUnits)
            {
                if (unit == null)
                {
                    continue;
                }

                units[unit.UnitId] = unit;
            }


            // check unplugged
            List<UnitDto> unpluggedUnitsReassembled = new List<UnitDto>(this.unpluggedUnits ?? new UnitDto[0]);
            // Works on a copy of the cache, so the field is replaced only if at least one cached
            // unit matched. A null cache gives an empty copy and leaves the field null, so a later
            // PrepareUnpluggedUnits still fetches fresh data.
            bool isUnpluggedUnitsChanged = false;
            for (int i = 0; i < unpluggedUnitsReassembled.Count; i++)
            {
                var unit = unpluggedUnitsReassembled[i];
                if (unit == null)
                {
                    continue;
                }

                UnitDto changedUnit;

                if (!units.TryGetValue(unit.UnitId, out changedUnit))
                {
                    continue;
                }

                if (changedUnit == null)
                {
                    continue;
                }

                // The changed unit takes the same index in the list, which keeps the cache order.
                // A clone is stored instead of the event's own object.
                unpluggedUnitsReassembled[i] = changedUnit.Clone(false);
                isUnpluggedUnitsChanged = true;
            }

            // Skipping the assignment when nothing matched keeps the existing array object,
            // including a null that marks the cache as not loaded.
            if (isUnpluggedUnitsChanged)
            {
                this.unpluggedUnits = unpluggedUnitsReassembled.ToArray();
            }

            // check items
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Rows without a terminal or unit cannot match a unit id and are left as they are.
                ScopeTerminalViewModel tvm = this.Items[i];

                if (tvm == null ||
                    tvm.Terminal == null || 
                    tvm.Unit == null)
                {
                    continue;
                }

                UnitDto changedUnit;
                if (!units.TryGetValue(tvm.Unit.UnitId, out changedUnit)) // find changed item in terminals
                {
                    continue;
                }

                if (changedUnit == null)
                {
                    continue;
                }

                // Sets a clone of the changed unit on the row's existing TerminalDto in place,
                // then rebuilds the row around that same DTO so its unit fields are computed
                // again. As in OnDeletedUnits, only AssignedScopes moves to the new row.
                tvm.Terminal.Unit = changedUnit.Clone(false);
                var newItem = new ScopeTerminalViewModel(new UnitViewModel(tvm.Terminal) { AssignedScopes = tvm.AssignedScopes });
                this.Items[i] = newItem;
            }

            
            // Runs even when no row matched. It clears any busy state and re-sends the filter and
            // sort notifications.
            this.ReloadTerminals(refresh: false);

        }

        /// <summary>
        /// Sent when unit terminal has been changed.
        /// </summary>
        /// <param name="changedUnit">    The changed <see cref="UnitDto"/>. </param>
        /// <param name="changedTerminal"> The sent <see cref="TerminalDto"/>. </param>
        private void OnChangedUnitTerminal(UnitDto changedUnit, TerminalDto changedTerminal)
        {
            if (!this.isScopeAlreadyChanged)
            {
                return;
            }
            // Both objects are needed, because the row is rebuilt from a clone of each.
            if (changedTerminal== null || changedUnit == null)
            {
                return;
            }

            // Rows are matched by TerminalId, since the event names the terminal whose unit link
            // changed.
            for (int i = 0; i < this.Items.Count; i++)
            {
                ScopeTerminalViewModel tvm = this.Items[i];

                if (tvm == null ||
                    tvm.Terminal == null ||
                    tvm.TerminalId != changedTerminal.TerminalId)
                {
                    continue;
                }

                // A clone of the incoming terminal is stored on the row instead of the event's own
                // object.
                var newTerminal = changedTerminal.Clone(false);
                // The role comes from the existing row, not from the incoming DTO. The Can methods
                // gate every action on Terminal.Role, so the permissions this tab loaded for the
                // current scope stay in force.
                newTerminal.Role = tvm.Terminal.Role;

                var newUnit = changedUnit.Clone(false);
                newTerminal.Unit = newUnit;

                var newItem = new ScopeTerminalViewModel(new UnitViewModel(newTerminal) { AssignedScopes = tvm.AssignedScopes });
                this.Items[i] = newItem;

                // Only the first row with this TerminalId is replaced.
                break;
            }

            // Runs whether or not a row matched, clearing busy state and re-sending the filter and
            // sort notifications.
            this.ReloadTerminals(refresh: false);
        }

        #endregion

        /// <summary>
        /// Gets the value indicating whether the user is currently an administrator.
        /// </summary>
        public bool IsUserAdmin { get; private set; }

        /// <summary>
        /// Gets the value indicating whether the spam counting is on
        /// </summary>
        public bool IsSpamCountingOn { get; private set; }

        #region Busy indicator

        // IScopeTabViewModel.BusyTitle
        public string BusyTitle => this.busyState.BusyTitle;

        /// <summary>
        /// Overrides the base flag and always reads it from busyState, so a busy change must go
        /// through the BusyState setter to be seen.
        /// </summary>
        public override bool IsBusy => this.busyState.IsBusy;

        /// <summary>
        /// Each assignment notifies BusyState, BusyTitle and IsBusy, re-checks all commands (most
        /// Can methods test IsBusy), and then raises BusyChanged. There is no equality check, so
        /// setting an idle state again still notifies.
        /// </summary>
        public ScopeTabBusyState BusyState
        {
            get => this.busyState;
            private set
            {
                this.busyState = value;
                this.RaisePropertyChanged(nameof(this.BusyState));
                this.RaisePropertyChanged(nameof(this.BusyTitle));
                this.RaisePropertyChanged(nameof(this.IsBusy));
                this.UpdateCommands();

                this.OnBusyChanged(value);
            }
        }

        private void OnBusyChanged(ScopeTabBusyState args)
        {
            var handler = this.BusyChanged; if (handler != null) handler(this, args);
        }

        /// <summary>
        /// The explicit implementation gives code holding the tab as IScopeTabCanBeBusy the same
        /// state object.
        /// </summary>
        ScopeTabBusyState IScopeTabCanBeBusy.BusyState => this.BusyState;

        #endregion

        #region Full Text Search

        private string fullTextSearch;

        /// <summary>
        /// Holds the search text passed in through IScopeTabSupportsSearch. This class does no
        /// filtering itself, but LoadItems re-raises this property's change after every reload so
        /// that bindings on it can apply the text to the current rows.
        /// </summary>
        public string FullTextSearch
        {
            get { return this.fullTextSearch; }
            set
            {
                this.fullTextSearch = value;
                this.RaisePropertyChanged(nameof(this.FullTextSearch));
            }
        }

        #endregion

        // IScopeTabUsesConnection.OnConnectionChanged
        private bool isConnected;
        /// <summary>
        /// Set from IScopeTabUsesConnection.OnConnectionChanged. Every set re-checks the commands,
        /// because Add, Edit, Delete, Share, Move, Download, Assign and EditMany all require a
        /// connection.
        /// </summary>
        public bool IsConnected
        {
            get => this.isConnected;
            set
            {
                this.isConnected = value;
                this.RaisePropertyChanged(nameof(this.IsConnected));
                this.UpdateCommands();
            }
        }

        private bool isReadOnly;
        /// <summary>
        /// Returns early when the value does not change. A real change also notifies IsEditable,
        /// because that property is derived from this flag.
        /// </summary>
        public bool IsReadOnly
        {
            get => this.isReadOnly;
            set
            {
                if (this.isReadOnly == value)
                {
                    return;
                }
                this.isReadOnly = value;

                this.RaisePropertyChanged(nameof(this.IsReadOnly));
                this.RaisePropertyChanged(nameof(this.IsEditable));
                this.UpdateCommands();
            }
        }

        public bool IsEditable => !this.isReadOnly;

        /// <summary>
        /// True only for an admin on an editable tab. It is computed on each read from isReadOnly
        /// and IsUserAdmin.
        /// </summary>
        public bool IsEditManyEditable => (!this.isReadOnly && this.IsUserAdmin);

        private ScopeTerminalViewModel[] selectedItems;
        /// <summary>
        /// Replaced as a whole array and never modified in place here. LoadItems resets it to an
        /// empty array with each new list, and OnAddCommand sets it to the new row. Each set
        /// re-checks commands, because Edit, Delete, OlapDeviceExport and EditMany depend on the
        /// selection.
        /// </summary>
        public ScopeTerminalViewModel[] SelectedItems
        {
            get { return this.selectedItems; }
            set
            {
                this.selectedItems = value;
                this.RaisePropertyChanged(nameof(this.SelectedItems));
                this.UpdateCommands();
            }
        }

        private ObservableCollection<ScopeTerminalViewModel> _Items;
        /// <summary>
        /// Replaced as a whole by LoadItems and OnAddGroupCommand, and changed in place by the
        /// notification handlers and by the edit, add and delete callbacks. Only a whole
        /// replacement raises the Items change and re-checks commands from here.
        /// </summary>
        public ObservableCollection<ScopeTerminalViewModel> Items
        {
            get => this._Items;
            private set
            {
                this._Items = value;
                this.RaisePropertyChanged(nameof(this.Items));
                this.UpdateCommands();
            }
        }

        public DelegateCommand AddCommand { get; private set; }

        public DelegateCommand AddGroupCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }

        public DelegateCommand EditCommand { get; private set; }

        public DelegateCommand ShareCommand { get; private set; }

        public DelegateCommand MoveCommand { get; private set; }

        public DelegateCommand DownloadTerminalsProfilesCommand { get; set; }

        public DelegateCommand RefreshCommand { get; private set; }

        public DelegateCommand ExportTerminalsToXlsCommand { get; private set; }

        public DelegateCommand OlapDeviceExportCommand { get; private set; }

        public DelegateCommand AssignTerminalsToCompanyCommand { get; private set; }

        public DelegateCommand EditManyCommand { get; private set; }

        /// <summary>
        /// Opens the mass edit wizard for configurator access. Only rows whose role is at least
        /// Owner are offered; with none, nothing opens. All four pages and the completion callback
        /// share one context object, and the callback reads the chosen terminals and access type
        /// back from it.
        /// </summary>
        private void OnEditManyCommand()
        {
            var terminalItems = this.Items.Where(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Owner).ToList();
            if(terminalItems.Count == 0)
            {
                return;
            }

            // SelectedDeviceIds pre-selects the rows already chosen in the grid, keyed by
            // DeviceId. A null grid selection gives an empty set.
            var context = new EditManyWizard.TerminalsMassEditWizardContext()
            {
                Terminals = terminalItems.ToArray(),
                AvailableConfigAccess = TerminalConfigAccessViewModel.GetAvailableConfigAccess(),
                SelectedDeviceIds = this.SelectedItems != null ? new HashSet<DeviceId>(this.SelectedItems.Select(terminal => terminal.Terminal.DeviceId)) : new HashSet<DeviceId>()
            };

            var welcomePageVM = new EditManyWizard.WelcomePageViewModel(context);
            var welcomePageV = new EditManyWizard.WelcomePageView() { ViewModel = welcomePageVM };

            var terminalsPageVM = new EditTerminalsPageViewModel(context);
            var terminalsPageV = new EditManyWizard.TerminalsPageView();
            terminalsPageV.SetViewModel(terminalsPageVM);

            var massEditVM = new EditManyWizard.MassEditViewModel(context);
            var massEditV = new EditManyWizard.MassEditView() { Model = massEditVM };

            var finishPageVM = new EditManyWizard.FinishPageViewModel(context);
            var finishPageView = new EditManyWizard.FinishPageView() { ViewModel = finishPageVM };

            // Built here but run only after the wizard reports success, inside ReloadTerminals.
            // Each chosen terminal that already has a config access profile is keyed by TerminalId
            // to a new view model of the single selected access type. Each matching row in Items
            // then gets its own fresh view model of that type, and the changed DTOs are announced.
            // Rows are updated locally and are not fetched again.
            Action callback = () => 
            {
                ScopeTerminalViewModel[] changedItems = context.GetSelectedTerminals();
                TerminalConfigAccessType selectedTerminalConfigAccess = context.SelectedConfigAccess;
                // Sized to the chosen terminal count; a repeated TerminalId keeps one entry.
                var terminalAccessProfiles = new Dictionary<int, TerminalConfigAccessViewModel>(changedItems.Length);
                var changedTerminals = new List<TerminalDto>(changedItems.Length);
                foreach (var item in changedItems)
                {
                    if (item != null && item.Terminal != null && item.ConfigAccessProfile != null)
                    {
                        terminalAccessProfiles[item.TerminalId] = new TerminalConfigAccessViewModel(selectedTerminalConfigAccess);
                        changedTerminals.Add(item.Terminal);
                    }

                }

                // Updates rows in place by setting ConfigAccessProfile, so the rows keep their
                // other loaded data and their position.
                foreach (var item in this.Items)
                {
                    if (item != null && item.Terminal != null && terminalAccessProfiles.TryGetValue(item.TerminalId, out var terminalAccessVM))
                    {
                        item.ConfigAccessProfile = new TerminalConfigAccessViewModel(terminalAccessVM.ConfigAccessType);
                    }

                }

                this.coreContext.NotifyChangedTerminals(changedTerminals);
            };

            // Four pages in order: welcome, terminal choice, property editing and finish. The
            // finish page has CanCancel set to false.
            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>()
            {
                new WizardPage(welcomePageV, welcomePageVM, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(terminalsPageV, terminalsPageVM, Resources.EditMany_TerminalsPageViewModel_PageTitle),
                new WizardPage(massEditV, massEditVM, Resources.EditMany_TermPropertiesPageViewModel_PageTitle),
                new WizardPage(finishPageView, finishPageVM, Resources.FinishPageViewModel_PageTitle) { CanCancel = false }
            });

            // Both outcomes go through the non-refresh reload, which re-sends the filter and sort
            // notifications and clears busy state. Only a true result also runs the callback that
            // applies the edits.
            Wizard.Show(workflow,  string.Empty, result =>
            {
                if (result == true)
                {
                    this.ReloadTerminals(refresh: false, callback: callback);
                }
                else
                {
                    this.ReloadTerminals(refresh: false, callback: null);
                }
            }, true);
        }

        /// <summary>
        /// Adds scopes to terminals. The wizard receives every row whose role is at least
        /// Administrator, with the current grid selection pre-selected.
        /// </summary>
        private void OnShareCommand()
        {
            var context = new ScopesAssignmentState(GetScopes)
            {
                Units = this.Items != null ? this.Items.Where(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Administrator).Select(terminalViewModel => new UnitViewModel(terminalViewModel.Terminal)).ToList() : new List<UnitViewModel>()
            };

            // The selected-unit set holds TerminalId values, and rows whose TerminalId is -1 are
            // left out of it.
            context.SetSelectedUnitIds(this.SelectedItems != null ? new HashSet<int>(this.SelectedItems.Where(terminalViewModel => terminalViewModel.TerminalId != -1).Select(terminalViewModel => terminalViewModel.TerminalId)) : new HashSet<int>());

            var welcomePageViewModel = new ShareWelcomeViewModel(context);
            var welcomePageView = new ScopesWizards.WelcomePageView();
            welcomePageView.SetWelcomeViewModel(welcomePageViewModel);

            var terminalsPageViewModel = new ScopesWizardModels.ScopesPageViewModel(context);
            var terminalsPageView = new ScopesWizards.TerminalsPageView();
            terminalsPageView.SetScopesViewModel(terminalsPageViewModel);

            var scopesPageViewModel = new ScopesPages.ScopesPageViewModel(context);
            var scopesPageView = new ScopesWizards.ScopesSharingPageView();
            scopesPageView.SetViewModel(scopesPageViewModel);

            var finishPageViewModel = new FinishPageViewModel2(context);
            var finishPageView = new ScopesWizards.FinishPageView();
            finishPageView.SetModel(finishPageViewModel);

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>() {
                new WizardPage(welcomePageView, welcomePageViewModel, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(terminalsPageView, terminalsPageViewModel, Resources.TerminalsPageViewModel_PageTitle),
                new WizardPage(scopesPageView, scopesPageViewModel, Resources.ScopesPageViewModel_PageTitle),
                new WizardPage(finishPageView, finishPageViewModel, Resources.FinishPageViewModel_PageTitle)
            });

            // On success the rows are patched locally rather than fetched again. The chosen scope
            // ids are added to each selected row's AssignedScopes through UpdateScopeAssignment;
            // for example, [3, 5] plus the assigned [5, 8] gives the set {3, 5, 8}. Rows whose
            // AssignedScopes is still null are skipped, and GetAssignedScopes loads those later.
            Wizard.Show(workflow, Resources.TerminalsViewModel_ShareCommandTooltip, result =>
            {
                if (result == true)
                {
                    this.ReloadTerminals(refresh: false, callback: () =>
                    {
                        // A missing assignment or id list becomes an empty array, which leaves
                        // every row's scopes unchanged.
                        int[] scopeIds = context.GetAssignment()?.AssignedScopeIds;
                        if (scopeIds == null)
                        {
                            scopeIds = new int[0];
                        }

                        // The unassigned list is empty, so UpdateScopeAssignment only adds scopes
                        // here.
                        var info = new ObjectScopesAssignment(0, scopeIds, new int[0]);

                        if (context.GetSelectedUnitIds() != null)
                        {
                            foreach (var item in this.Items)
                            {
                                if (item != null &&
                                    item.Unit != null &&
                                    context.GetSelectedUnitIds().Contains(item.TerminalId) && 
                                    item.AssignedScopes != null)
                                {
                                    item.AssignedScopes = this.UpdateScopeAssignment(item.AssignedScopes, info);
                                }
                            }
                        }
                    });
                }
            }, true);
        }

        /// <summary>
        /// Follows the same wizard shape as sharing but uses a movement page. SetSelectedIndex
        /// receives the current scope's id, and CanMove requires a current scope before this
        /// command can be enabled.
        /// </summary>
        private void OnMoveCommand()
        {
            var context = new ScopesAssignmentState(GetScopes);

            context.SetSelectedIndex(this.currentScopeInfo.Id);

            // Offers the same rows as sharing: those whose role is at least Administrator.
            context.Units = this.Items != null ? this.Items.Where(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Administrator).Select(terminalViewModel => new UnitViewModel(terminalViewModel.Terminal)).ToList() : new List<UnitViewModel>();

            context.SetSelectedUnitIds(this.SelectedItems != null ? new HashSet<int>(this.SelectedItems.Where(terminalViewModel => (terminalViewModel.TerminalId != -1)).Select(terminalViewModel => terminalViewModel.TerminalId)) : new HashSet<int>());

            var welcomePageViewModel = new ShareWelcomeViewModel(context);
            var welcomePageView = new ScopesWizards.WelcomePageView();
            welcomePageView.SetWelcomeViewModel(welcomePageViewModel);

            var terminalsPageViewModel = new ScopesWizardModels.ScopesPageViewModel(context);
            var terminalsPageView = new ScopesWizards.TerminalsPageView();
            terminalsPageView.SetScopesViewModel(terminalsPageViewModel);

            var scopesPageViewModel = new ScopesSharingPageViewModel(context);
            var scopesPageView = new ScopesWizards.ScopesMovementPageView();
            scopesPageView.SetViewModel(scopesPageViewModel);

            var finishPageViewModel = new FinishPageViewModel2(context);
            var finishPageView = new ScopesWizards.FinishPageView();
            finishPageView.SetModel(finishPageViewModel);

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>() 
            {
                new WizardPage(welcomePageView, welcomePageViewModel, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(terminalsPageView, terminalsPageViewModel, Resources.TerminalsMovePageViewModel_PageTitle),
                new WizardPage(scopesPageView, scopesPageViewModel, Resources.ScopesPageViewModel_PageTitle),
                new WizardPage(finishPageView, finishPageViewModel, Resources.FinishPageViewModel_PageTitle)
            });

            Wizard.Show(workflow, Resources.TerminalsViewModel_MoveCommandTooltip, result =>
            {
                if (result == true)
                {
                    this.ReloadTerminals(refresh: false, callback: () =>
                    {
                        int[] scopeIds = context.GetAssignment()?.AssignedScopeIds;
                        if (scopeIds == null)
                        {
                            scopeIds = new int[0];
                        }

                        var info = new ObjectScopesAssignment(0, scopeIds, new int[0]);

                        if (context.GetSelectedUnitIds() != null)
                        {
                            foreach (var item in this.Items)
                            {
                                if (item != null &&
                                    item.Unit != null && 
                                    context.GetSelectedUnitIds().Contains(item.TerminalId))
                                {
                                    // A move replaces the row's scope list outright. Starting from
                                    // an empty array, the row ends with exactly the chosen scopes;
                                    // for example, [3, 5] moved to [8] becomes [8]. Unlike
                                    // sharing, rows whose AssignedScopes was never loaded are set
                                    // as well.
                                    item.AssignedScopes = this.UpdateScopeAssignment(new int[0], info);
                                }
                            }
                        }
                    });
                }
            }, true);
        }

        /// <summary>
        /// Share, move, profile download and assign all require a non-empty list, a scope that is
        /// not a position, and at least one row with enough role. The role threshold differs
        /// between these commands.
        /// </summary>
        private bool CanShare()
        {
            var scopeInfo = this.currentScopeInfo;
            return this.CanStartChanges() && scopeInfo != null && !scopeInfo.IsPosition && this.Items.Any(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Administrator);
        }

        /// <summary>
        /// Shared gate for the change commands: the tab is idle, not read-only, connected, and has
        /// at least one row.
        /// </summary>
        private bool CanStartChanges()
        {
            return !this.IsBusy && !this.IsReadOnly && this.IsConnected && this.Items != null && this.Items.Count > 0;
        }

        private bool CanMove()
        {
            var scopeInfo = this.currentScopeInfo;
            return this.CanStartChanges() && scopeInfo != null && !scopeInfo.IsPosition && this.Items.Any(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Administrator);
        }

        /// <summary>
        /// Writes every row of Items, in list order and regardless of the selection, to an .xlsx
        /// file the user picks. The header goes in row 0 and each terminal in its own row from row
        /// 1. Any exception, including a failure to create the file, is only logged; the user sees
        /// no message.
        /// </summary>
        private void OnExportTerminalsToXlsCommand()
        {
            try
            {
                var saveDialog = new SaveFileDialog { FileName = "Terminals", DefaultExt = ".xlsx", Filter = "Excel files (*.xlsx)|*.xlsx" };
                // A cancelled or closed dialog returns null or false, and nothing is written.
                if (saveDialog.ShowDialog() != true)
                {
                    return;
                }
                // File.Create overwrites an existing file with that name. The stream is disposed
                // when the using block ends, after EndWrite.
                using (var excel = System.IO.File.Create(saveDialog.FileName))
                {
                    var excelWriter = new ExcelWriter(excel);
                    excelWriter.BeginWrite();
                    int column = 0;
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_StatusColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_SerialColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_NameColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_AssignedCompanyColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_SimNumberColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_ProtocolNameColumnHeader);
                    // The enable-log column exists only for admins, and the data rows test the
                    // same flag, so the columns stay aligned: 24 columns for other users and 25
                    // for admins.
                    if (this.IsUserAdmin)
                    {
                        excelWriter.WriteCell(0, column++, Resources.ScopesModule_EnableLogColumnHeader);
                    }
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_FirmwareColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_DeviceRevisionColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_ConnectionDateTimeColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_MessageTimeColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_NavigationTimeColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_StateNumberColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_GarageNumberColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_ModelColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_DescriptionColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_BrandColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_VinNumberColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_RegistrationColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_YearColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_ColorColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_UnitTypeColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_OwnerColumnHeader);
                    excelWriter.WriteCell(0, column++, Resources.Terminals_ConfigAccess_ShortTitle);
                    excelWriter.WriteCell(0, column++, Resources.ScopesModule_LicenseColumnHeader);

                    // column restarts at 0 for each row and row goes up by one per terminal, so
                    // each cell lands under its header.
                    int row = 1;
                    foreach (var item in this.Items)
                    {
                        column = 0;
                        excelWriter.WriteCell(row, column++, item.TerminalStatus.StatusText ?? "");
                        excelWriter.WriteCell(row, column++, item.TerminalSerialId ?? "");
                        excelWriter.WriteCell(row, column++, item.UnitName ?? "");
                        excelWriter.WriteCell(row, column++, item.AssignedCompanyName ?? "");
                        excelWriter.WriteCell(row, column++, item.SimNumber ?? "");
                        excelWriter.WriteCell(row, column++, item.ProtocolType ?? "");
                        if (this.IsUserAdmin)
                        {
                            excelWriter.WriteCell(row, column++, item.EnableLogText ?? "");
                        }
                        excelWriter.WriteCell(row, column++, item.FirmwareVersion ?? "");
                        excelWriter.WriteCell(row, column++, item.DeviceRevision ?? "");
                        excelWriter.WriteCell(row, column++, item.ConnectionDateTimeText ?? "");
                        excelWriter.WriteCell(row, column++, item.LastMessageTimeText ?? "");
                        excelWriter.WriteCell(row, column++, item.NavigationTimeText ?? "");
                        excelWriter.WriteCell(row, column++, item.StateNumber ?? "");
                        excelWriter.WriteCell(row, column++, item.GarageNumber ?? "");
                        excelWriter.WriteCell(row, column++, item.Model ?? "");
                        excelWriter.WriteCell(row, column++, item.Description ?? "");
                        excelWriter.WriteCell(row, column++, item.Brand ?? "");
                        excelWriter.WriteCell(row, column++, item.VinNumber ?? "");
                        excelWriter.WriteCell(row, column++, item.Registration ?? "");
                        excelWriter.WriteCell(row, column++, item.Year ?? "");
                        excelWriter.WriteCell(row, column++, item.Color ?? "");
                        excelWriter.WriteCell(row, column++, item.UnitTypeName ?? "");
                        excelWriter.WriteCell(row, column++, item.Owner ?? "");
                        excelWriter.WriteCell(row, column++, item.ConfigAccessProfile.Title ?? "");
                        // Lists every license type joined with commas. For example, Trial and
                        // Commercial give "Trial, Commercial", while the grid's LicenseInfo shows
                        // "Trial (1)" for the same row.
                        excelWriter.WriteCell(row, column++, GetLicenseInfoText(item.LicenseInfoTypes) ?? "");
                        row++;
                    }
                    excelWriter.EndWrite();
                }
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }


        /// <summary>
        /// Writes a Terminals root element with one Terminal element per row, holding the serial id
        /// and the device type as four uppercase hex digits; for example, type 26 is written as
        /// 001A. Null rows and rows without a terminal are skipped, and a null path or list writes
        /// nothing. It touches no instance state, so it can run on a worker thread, and save errors
        /// propagate to the caller.
        /// </summary>
        private static void PutTerminalProfilesInXml(string fileLocation, IReadOnlyCollection<ScopeTerminalViewModel> terminalsToExport)
        {   
            if (fileLocation == null)
            {
                return;
            }
            if (terminalsToExport == null)
            {
                return;
            }
            // Create the document
            XDocument xDoc = new XDocument();

            XElement xData = new XElement("Terminals");
            xDoc.Add(xData);

            foreach (var terminalsView in terminalsToExport)
            {
                if (terminalsView == null)
                {
                    continue;
                }

                DeviceId deviceId;

                var terminal = terminalsView.Terminal;
                if (terminal == null)
                {
                    continue;
                }

                deviceId = terminal.DeviceId;
                XElement xTerminal = new XElement("Terminal");
                xTerminal.SetAttributeValue("serialId", deviceId.SerialId);
                xTerminal.SetAttributeValue("protocolType", deviceId.DeviceType.ToString("X4"));

                xData.Add(xTerminal);
            }

            // XDocument.Save overwrites any existing file at the path.
            xDoc.Save(fileLocation);
        }

        /// <summary>
        /// Captures the selection before showing the dialog, so the export uses the rows selected
        /// when the command ran. The XML is written on a worker thread while the UI stays
        /// responsive, and exceptions from that work surface at the await and are caught below.
        /// </summary>
        private async void OnOlapDeviceExportCommand()
        {
            var selectedTerminals = this.SelectedItems;
            if (selectedTerminals == null || selectedTerminals.Length == 0)
            {
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.FileName = "Terminals";
            saveFileDialog.DefaultExt = ".sstxml";
            saveFileDialog.Filter = "prcon files (.xml)|*.xml";

            var dialogResult = saveFileDialog.ShowDialog();
            // A null or false dialog result both count as cancel.
            if (dialogResult.HasValue ? !dialogResult.Value : true)
            {
                return;
            }

            this.IsBusy = true;

            try
            {
                // The await resumes on the UI thread's context, so the alert and the busy-state
                // change below run on the UI thread.
                await Task.Factory.StartNew(() => PutTerminalProfilesInXml(saveFileDialog.FileName, selectedTerminals));
            }
            catch (Exception)
            {
                // Any failure of the write shows one critical alert; the busy state is cleared
                // afterwards in either case.
                DialogHelper.ShowAlertMessage(ErrorLevel.Critical, Resources.ScopeTerminalsViewModel_OlapDeviceExportError);
            }

            this.BusyState = new ScopeTabBusyState(false, null);

        }

        /// <summary>
        /// Only the selection matters here; connection, busy and read-only state are not checked.
        /// </summary>
        private bool CanOlapDeviceExport()
        {
            var selectedTerminals = this.SelectedItems;
            if (selectedTerminals == null || selectedTerminals.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Export needs only a non-empty list, so it works offline and in read-only mode.
        /// </summary>
        private bool CanExportTerminalsToXls()
        {
            var items = this.Items;
            return items != null && items.Count > 0;
        }

        /// <summary>
        /// Profile download covers rows whose role is at least Manage, wrapped as
        /// TerminalViewModel. The wizard is shown without a result callback, so the list is neither
        /// reloaded nor patched afterwards.
        /// </summary>
        private void OnDownloadTerminalsProfilesCommand()
        {
            var tvms = this.Items.Where(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Manage).Select(x => new TerminalViewModel(x.Terminal)).ToList();
            if (tvms.Count == 0)
            {
                return;
            }

            var context = new DownloadTerminalsProfilesWizard.WizardContext(this.GetScopes) { Terminals = tvms };

            var welcomePageViewModel = new DownloadTerminalsProfilesWizard.WelcomePageViewModel(context);
            var welcomePageView = new DownloadTerminalsProfilesWizard.WelcomePageView() { ViewModel = welcomePageViewModel };

            var downloadProfilePageVM = new DownloadTerminalsProfilesWizard.DownloadProfilePageViewModel(context);
            var downloadProfilePageV = new DownloadTerminalsProfilesWizard.DownloadProfilePageView() { ViewModel = downloadProfilePageVM };

            var terminalsPageViewModel = new DownloadTerminalsProfilesWizard.TerminalsPageViewModel(context);
            var terminalsPageView = new DownloadTerminalsProfilesWizard.TerminalsPageView();
            terminalsPageView.SetViewModel(terminalsPageViewModel);

            var finishPageViewModel = new DownloadTerminalsProfilesWizard.FinishPageViewModel(context);
            var finishPageView = new DownloadTerminalsProfilesWizard.FinishPageView { ViewModel = finishPageViewModel };

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>() {
                new WizardPage(welcomePageView, welcomePageViewModel, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(downloadProfilePageV, downloadProfilePageVM, Resources.ScopesPageViewModel_PageTitle),
                new WizardPage(terminalsPageView, terminalsPageViewModel, Resources.TerminalsPageViewModel_PageTitle),
                new WizardPage(finishPageView, finishPageViewModel, Resources.FinishPageViewModel_PageTitle)
                 });

            Wizard.Show(workflow, Resources.DownloadTerminalProfilesViewModel_Tooltip, true);
        }

        /// <summary>
        /// Uses Manage as its role threshold, where share and move use Administrator.
        /// </summary>
        private bool CanDownloadTerminalsProfiles()
        {
            var scopeInfo = this.currentScopeInfo;
            return this.CanStartChanges() && scopeInfo != null && !scopeInfo.IsPosition && this.Items.Any(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Manage);
        }

        /// <summary>
        /// Refresh stays available offline and in read-only mode; only a busy state blocks it.
        /// </summary>
        private bool CanRefresh()
        {
            return !this.IsBusy;
        }

        private void OnRefreshCommand()
        {
            this.ReloadTerminals(refresh: true, callback: null);
        }

        /// <summary>
        /// Raised only on the non-loading path of LoadItems, that is, after ReloadTerminals with
        /// refresh false. A full refresh replaces Items and re-raises FullTextSearch but does not
        /// raise this event.
        /// </summary>
        public event EventHandler SortNeeded;

        /// <summary>
        /// Reloads the terminal list.
        /// </summary>
        /// <param name="refresh"> true to refresh. </param>
        /// <param name="callback"> (Optional) The callback. </param>
        private void ReloadTerminals(bool refresh, Action callback = null)
        {
            // Whatever callback is given, the wrapper clears the busy state and re-checks commands
            // after it. Actions that set a saving or deleting state rely on this to end it.
            Action wrappedCallback = () =>
            {
                if (callback != null)
                {
                    callback();
                }

                this.BusyState = new ScopeTabBusyState(false, null);
                this.UpdateCommands();
            };

            // Without refresh no data is requested. LoadItems only posts the wrapper to the UI
            // thread together with the filter and sort notifications.
            if (!refresh)
            {
                this.LoadItems(loaded:false, loadedCallback: wrappedCallback);
                return;
            }

            // A refresh shows the loading state and finishes through OnItemsRefreshed instead of
            // the wrapper. OnItemsRefreshed also re-enables the unit notification handlers.
            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            // Only exceptions thrown while starting the request are caught here. Failures inside
            // the asynchronous continuations do not reach this catch.
            try
            {
                this.LoadItems(loaded: true, loadedCallback: this.OnItemsRefreshed);
            }
            catch (Exception ex)
            {
                this.BusyState = new ScopeTabBusyState(false, null);
                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        /// <summary>
        /// Terminal billing ass company names.
        /// </summary>
        /// <param name="terminalItems"> The terminal items. </param>
        private Task LoadAssignedCompanyNames(IReadOnlyList<ScopeTerminalViewModel> terminalItems)
        {
            // Asks billing which company each terminal is assigned to and writes the names onto
            // the rows on the UI thread. The returned task completes after that UI continuation,
            // and LoadItems waits for it from a worker thread. Rows are keyed by TerminalId, so a
            // repeated id keeps only its last row.
            terminalItems = terminalItems ?? new ScopeTerminalViewModel[0];

            var terminalsInScope = new Dictionary<int, ScopeTerminalViewModel>(terminalItems.Count);
            foreach (var item in terminalItems)
            {
                terminalsInScope[item.TerminalId] = item;
            }

            // A single request covers all terminal ids at once.
            Task task = BillingModel.Instance.RequestGetAssignmentInfo(new ObjectIdsRequest(terminalsInScope.Keys.ToArray())).ContinueWithUi(result =>
            {
                try
                {
                    if (result == null)
                    {
                        // A null response shows a billing error and logs it, and the rows keep
                        // their current names.
                        DialogHelper.ShowAlertMessage(Resources.Billing_Error);
                        LogManager.MainLog.Error("J1Liavor5 result == null");
                        return;
                    }

                    var assignmentInfos = result.AssignmentInfos;
                    if (assignmentInfos == null)
                    {
                        return;
                    }

                    foreach (var info in assignmentInfos)
                    {
                        ScopeTerminalViewModel item;
                        // Entries for terminals not in the list, and null rows, are ignored.
                        if (terminalsInScope.TryGetValue(info.TerminalId, out item) && item != null)
                        {
                            item.AssignedCompanyName = info.AssignedCompanyName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DialogHelper.ShowAlertMessage(Resources.Billing_Error);
                    LogManager.MainLog.Error(ex);
                }
            });

            return task;
        }

        /// <summary>
        /// Terminal billing get spam count.
        /// </summary>
        /// <param name="terminalItems"> The terminal items. </param>
        private Task LoadSpamDays(IReadOnlyList<ScopeTerminalViewModel> terminalItems)
        {
            // Uses the same keyed-request pattern as LoadAssignedCompanyNames, but failures are
            // only logged and no alert is shown.
            terminalItems = terminalItems ?? new ScopeTerminalViewModel[0];

            var terminalsInScope = new Dictionary<int, ScopeTerminalViewModel>(terminalItems.Count);
            foreach (var item in terminalItems)
            {
                terminalsInScope[item.TerminalId] = item;
            }

            var request = new TerminalSpamDaysRequest(terminalsInScope.Keys.ToArray());

            Task task = TerminalsModel.Instance.RequestTerminalsSpamDays(request).ContinueWithUi(result =>
            {
                try
                {
                    if (result == null)
                    {
                        LogManager.MainLog.Error("vdvbwsvw result == null");
                        return;
                    }

                    if (result?.TerminalInfos == null)
                    {
                        return;
                    }

                    // Counts the rows that had at least one spam day. For example, three such
                    // terminals set the header to "Spam Days (3)", and zero restores the plain
                    // caption. Only terminals found among the rows are counted.
                    int spamTreshold = 0;

                    foreach (var item in result.TerminalInfos)
                    {
                        ScopeTerminalViewModel itemTVM;
                        if (terminalsInScope.TryGetValue(item.TerminalId, out itemTVM) && itemTVM != null)
                        {
                            itemTVM.SpamDaysCount = item.SpamDayCount;
                            itemTVM.MaxMessagesPerDay = item.MaxMessagesPerDay;
                            // Null when the service gives no day; otherwise formatted as
                            // yyyy-MM-dd text.
                            itemTVM.MaxMessagesDay = item.MaxMessagesDay?.ToString("yyyy-MM-dd");

                            if (item.SpamDayCount > 0)
                            {
                                spamTreshold++;
                            }
                        }
                    }

                    if (spamTreshold > 0)
                    {
                        this.SpamDaysHeader = string.Format("Spam Days ({0})", spamTreshold);
                    }
                    else
                    {
                        this.SpamDaysHeader = "Spam Days";
                    }
                }
                catch (Exception ex)
                {
                    LogManager.MainLog.Error(ex);
                }
            });

            return task;
        }

        /// <summary>
        /// Header text for the spam column. Each set raises a change, so the caption follows every
        /// load.
        /// </summary>
        public string SpamDaysHeader
        {
            get
            {
                return this.spamDaysHeader;
            }
            set
            {
                this.spamDaysHeader = value;
                this.RaisePropertyChanged(nameof(this.SpamDaysHeader));
            }
        }

        /// <summary>
        /// Terminal billing license information.
        /// </summary>
        /// <param name="terminalItems"> The terminal items. </param>
        private Task LoadLicenseInfos(IReadOnlyList<ScopeTerminalViewModel> terminalItems)
        {
            // Requests license types per terminal and sets two fields on each row: LicenseInfo for
            // display and LicenseInfoTypes for the Excel export. A null response or an exception
            // shows an alert and logs it.
            terminalItems = terminalItems ?? new ScopeTerminalViewModel[0];

            var terminalsInScope = new Dictionary<int, ScopeTerminalViewModel>(terminalItems.Count);
            foreach (var item in terminalItems)
            {
                terminalsInScope[item.TerminalId] = item;
            }

            Task task = BillingModel.Instance.RequestGetLicenseInfos(new ObjectIdsRequest(terminalsInScope.Keys.ToArray())).ContinueWithUi(result =>
            {
                try
                {
                    if (result == null)
                    {
                        DialogHelper.ShowAlertMessage("Terminal license information could not be loaded.");
                        LogManager.MainLog.Error("buakKewP result == null");
                        return;
                    }


                    var licenseInfos = result.LicenseInfos;
                    if (licenseInfos == null)
                    {
                        return;
                    }

                    foreach (var license in licenseInfos)
                    {
                        // Terminals without license types are skipped, and their rows keep
                        // whatever values they already had.
                        if (license?.LicenseTypes == null || license.LicenseTypes.Length == 0)
                        {
                            continue;
                        }

                        ScopeTerminalViewModel item;
                        if (!terminalsInScope.TryGetValue(license.TerminalId, out item) || item == null)
                        {
                            continue;
                        }

                        var txt = string.Empty;

                        // One type shows just its name. Several types show the first name and a
                        // count of the rest; for example, Demo, Trial and Commercial give "Demo
                        // (2)".
                        if (license.LicenseTypes.Length == 1)
                        {
                            txt = GetLicenseInfoText(license.LicenseTypes[0]);
                        }
                        else
                        {
                            txt = $"{GetLicenseInfoText(license.LicenseTypes[0])} ({license.LicenseTypes.Length - 1})";
                        }

                        item.LicenseInfo = txt;
                        item.LicenseInfoTypes = license.LicenseTypes;
                    }
                }
                catch (Exception ex)
                {
                    DialogHelper.ShowAlertMessage("Terminal license information could not be loaded.");
                    LogManager.MainLog.Error(ex);
                }
            });

            return task;
        }

        /// <summary>
        /// Maps the four known license types to fixed English words; any other value returns an
        /// empty string.
        /// </summary>
        private string GetLicenseInfoText(LicenseInfoType licenseInfoType)
        {
            if (licenseInfoType == LicenseInfoType.Demo)
            {
                return "Demo";
            }

            if (licenseInfoType == LicenseInfoType.Trial)
            {
                return "Trial";
            }

            if(licenseInfoType == LicenseInfoType.Testing)
            {
                return "Testing";
            }

            if (licenseInfoType == LicenseInfoType.Commercial)
            {
                return "Commercial";
            }


            return "";
        }

        /// <summary>
        /// Joins the names with ", ", and a null or empty array gives "". For example, Demo and
        /// Commercial give "Demo, Commercial".
        /// </summary>
        private string GetLicenseInfoText(LicenseInfoType[] licenseInfoTypes)
        {
            if (licenseInfoTypes == null || licenseInfoTypes.Length == 0)
            {
                return "";
            }

            var result = new StringBuilder();
            for (int i = 0; i < licenseInfoTypes.Length; i++)
            {
                if (i > 0)
                {
                    result.Append(", ");
                }

                result.Append(GetLicenseInfoText(licenseInfoTypes[i]));
            }

            return result.ToString();
        }

        /// <summary>
        /// Opens the company assignment wizard. Only rows whose role equals Owner are offered, and
        /// the grid selection is passed as TerminalId values with -1 left out.
        /// </summary>
        private void OnAssignTerminalsToCompanyCommand()
        {
            var context = new AssignContext(this.GetScopes)
            {
                Units = this.Items != null ? this.Items.Where(x => x.Terminal != null && x.Terminal.Role == PositionRole.Owner).Select(terminalViewModel => new UnitViewModel(terminalViewModel.Terminal)).ToList() : new List<UnitViewModel>()
            };

            context.SetSelectedUnits(this.SelectedItems != null ? new HashSet<int>(this.SelectedItems.Where(terminalViewModel => (terminalViewModel.TerminalId != -1)).Select(terminalViewModel => terminalViewModel.TerminalId)) : new HashSet<int>());

            var welcomePageViewModel = new AssignWelcomeViewModel(context);
            var welcomePageView = new AssignTerminalsToCompanyWizard.WelcomePageView();
            welcomePageView.SetViewModel(welcomePageViewModel);

            var terminalsPageViewModel = new TerminalsPageViewModel2(context);
            var terminalsPageView = new AssignTerminalsToCompanyWizard.TerminalsPageView();
            terminalsPageView.SetViewModel(terminalsPageViewModel);

            var selectScopePageViewModel = new SharedScopeSelectionPage(context);
            var selectScopePageView = new AssignTerminalsToCompanyWizard.SelectScopePageView();
            selectScopePageView.SetViewModel(selectScopePageViewModel);

            var finishPageViewModel = new AssignFinishViewModel(context);
            var finishPageView = new AssignTerminalsToCompanyWizard.FinishPageView();
            finishPageView.SetViewModel(finishPageViewModel);

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>() 
            {
                new WizardPage(welcomePageView, welcomePageViewModel, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(terminalsPageView, terminalsPageViewModel, Resources.TerminalsAssignPageViewModel_PageTitle),
                new WizardPage(selectScopePageView, selectScopePageViewModel, Resources.SelectScopePageViewModel_PageTitle),
                new WizardPage(finishPageView, finishPageViewModel, Resources.FinishPageViewModel_PageTitle)
            });

            // A successful close only runs the non-refresh reload, which clears busy state and
            // re-sends the filter and sort notifications; the rows are not fetched again.
            Wizard.Show(workflow, Resources.MainView_AssignTerminalsToCompanyCommandTooltip, this.OnAssignTerminalsWizardClosed, true);
        }

        private bool CanAssignTerminalsToCompany()
        {
            var scopeInfo = this.currentScopeInfo;
            return this.CanStartChanges() && scopeInfo != null && !scopeInfo.IsPosition && this.Items.Any(x => x.Terminal != null && x.Terminal.Role >= PositionRole.Owner);
        }

        /// <summary>
        /// Terminal online info, battery, gps signal count, ...
        /// </summary>
        /// <param name="terminalItems"> The terminal items. </param>
        private void LoadOnlineData(IReadOnlyList<ScopeTerminalViewModel> terminalItems)
        {
            // Starts one request for battery voltage, GSM level and satellite count covering every
            // row with a terminal. It neither returns nor waits for that request, so LoadItems can
            // show the new list first; ApplyOnlineData later writes into the same row objects on
            // the UI thread.
            terminalItems = terminalItems ?? new ScopeTerminalViewModel[0];

            var terminalIds = terminalItems.Select(item => item.Terminal).Where(terminal => terminal != null).Select(terminal => terminal.TerminalId).ToArray();

            var sensors = new List<SensorDefinition>()
            {
                new SensorDefinition(SensorType.BatteryVoltage, null, SensorValueFormat.Value),
                new SensorDefinition(SensorType.GsmLevel, null, SensorValueFormat.Value),
                new SensorDefinition(SensorType.SateliteCount, null, SensorValueFormat.Value)
            };

            var request = new TerminalOnlineDataRequest(terminalIds, false, true, false, false, true, sensors.ToArray());

            OnlineDataModel.Instance.RequestOnlineDataForTerminals(request).ContinueWithUi(result => this.ApplyOnlineData(terminalItems, result));
        }

        /// <summary>
        /// Ignores failed or empty responses entirely. Each returned entry is matched to a row by
        /// TerminalId, stored on it, and UpdateStatus recomputes that row's status. Entries for
        /// unknown ids or null rows are skipped.
        /// </summary>
        private void ApplyOnlineData(IReadOnlyList<ScopeTerminalViewModel> terminalItems, TerminalOnlineDataResponse response)
        {
            terminalItems = terminalItems ?? new ScopeTerminalViewModel[0];

            if (response == null || 
                !response.IsSuccess || 
                response.Data == null || 
                response.Data.Count == 0)
            {
                return;
            }

            var terminalsInScope = new Dictionary<int, ScopeTerminalViewModel>(terminalItems.Count);
            foreach (var item in terminalItems)
            {
                terminalsInScope[item.TerminalId] = item;
            }

            foreach (var terminalOnlineData in response.Data)
            {
                ScopeTerminalViewModel tvm;

                if (terminalOnlineData == null || 
                    !terminalsInScope.TryGetValue(terminalOnlineData.TerminalId, out tvm) || 
                    tvm == null)
                {
                    continue;
                }

                tvm.TerminalOnlineData = terminalOnlineData;
                tvm.UpdateStatus();
            }
        }

        /// <summary>
        /// Loads a row's scope ids lazily. A cached array goes straight to the callback; otherwise
        /// the server is asked, and the answer (or an empty array if there is none) is stored on
        /// the row before the callback runs. A null callback does nothing, and a null row yields an
        /// empty array.
        /// </summary>
        private void GetAssignedScopes(ScopeTerminalViewModel terminal, Action<int[]> callback)
        {
            if (callback == null)
            {
                return;
            }

            if (terminal == null)
            {
                callback(new int[0]);
                return;
            }

            var assignedScopes = terminal.AssignedScopes;
            if (assignedScopes == null)
            {
                TerminalsModel.Instance.RequestAssignedScopes(terminal.TerminalId, assignedScopesResponse =>
                {
                    var scopeInfo = assignedScopesResponse?.AssignedScopes ?? new int[0];
                    terminal.AssignedScopes = scopeInfo;
                    callback(scopeInfo);
                });
            }
            else
            {
                callback(assignedScopes);
            }
        }

        /// <summary>
        /// Applies removals first and additions second, so an id present in both lists ends up
        /// assigned. For example, current [1, 2, 3] with unassigned [2] and assigned [2, 4] gives
        /// {1, 2, 3, 4}; duplicates collapse and the result order is not guaranteed. A null
        /// assignment returns the current array object itself.
        /// </summary>
        private int[] UpdateScopeAssignment(int[] currentScopes, ObjectScopesAssignment assignment)
        {
            if (assignment == null)
            {
                return currentScopes;
            }

            var scopes = currentScopes != null ? new HashSet<int>(currentScopes) : new HashSet<int>();

            if (assignment.UnassignedScopeIds != null)
            {
                foreach (var id in assignment.UnassignedScopeIds)
                {
                    scopes.Remove(id);
                }
            }

            if (assignment.AssignedScopeIds != null)
            {
                foreach (var id in assignment.AssignedScopeIds)
                {
                    scopes.Add(id);
                }
            }

            return scopes.ToArray();
        }

        /// <summary>
        /// Loads the actual selected scope terminals.
        /// </summary>
        private void LoadItems(bool loaded, Action loadedCallback)
        {
            // Works in two modes. With loaded false or no current scope, it only schedules the
            // callback plus the FullTextSearch and SortNeeded notifications on the UI thread.
            // Otherwise it fetches the units of the position or scope and fills the rows in the
            // order below before showing them.
            var scopeInfo = this.currentScopeInfo;
            if (!loaded || scopeInfo == null)
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (loadedCallback != null)
                    {
                        loadedCallback();
                    }
                    this.RaisePropertyChanged(nameof(this.FullTextSearch));
                    this.SortNeeded?.Invoke(this, EventArgs.Empty);
                });

                return;
            }

            // Positions and ordinary scopes use different requests but both produce unit view
            // models.
            var dataLoadingTask = scopeInfo.IsPosition ? TerminalsModel.Instance.RequestPositionTerminals(scopeInfo.Id) : TerminalsModel.Instance.RequestScopeTermninals(scopeInfo.Id);
            dataLoadingTask.ContinueWithUi(units =>
            {
                units = units ?? new UnitViewModel[0];

                // Drops the unplugged cache, so the next PrepareUnpluggedUnits call fetches it
                // again for this scope.
                this.unpluggedUnits = null;

                // The rows are built first and filled before they are shown, so the grid receives
                // them already carrying company, license and spam data.
                var terminalsInScope = units.Select(unit => new ScopeTerminalViewModel(unit)).ToArray();

                // Runs on a worker thread, where each Wait blocks that thread until the UI-thread
                // continuation of its request has finished. Company names, licenses and spam days
                // load one after another; online data is only started.
                Task.Factory.StartNew(() =>
                {
                    this.LoadAssignedCompanyNames(terminalsInScope).Wait();

                    this.LoadLicenseInfos(terminalsInScope).Wait();

                    if (this.IsSpamCountingOn)
                    {
                        this.LoadSpamDays(terminalsInScope).Wait();
                    }

                    this.LoadOnlineData(terminalsInScope);
                })
                .ContinueWithUi(() =>
                {
                    // Back on the UI thread, the whole list is swapped and the selection emptied
                    // before the callback runs, so any callback sees the new rows.
                    this.Items = new ObservableCollection<ScopeTerminalViewModel>(terminalsInScope);
                    this.SelectedItems = new ScopeTerminalViewModel[] { };

                    if (loadedCallback != null)
                    {
                        loadedCallback();
                    }
                    this.RaisePropertyChanged(nameof(this.FullTextSearch));
                    this.UpdateCommands();
                });
            });
        }

        /// <summary>
        /// Returns the row only when exactly one row is selected; with one element, the last index
        /// is 0.
        /// </summary>
        private ScopeTerminalViewModel SelectedItem()
        {
            var selected = this.SelectedItems;

            if (selected == null || selected.Length != 1)
            {
                return null;
            }

            return selected[selected.Length - 1];
        }

        /// <summary>
        /// Editing requires exactly one selected row whose role is at least Manage, a scope that is
        /// not a position, and an idle, connected, editable tab.
        /// </summary>
        private bool CanEdit()
        {
            var curItem = this.SelectedItem();
            if (curItem == null)
            {
                return false;
            }

            var parentInfo = this.currentScopeInfo;
            return !this.IsBusy && !this.IsReadOnly && this.IsConnected && parentInfo != null && !parentInfo.IsPosition && curItem.Terminal != null && curItem.Terminal.Role >= PositionRole.Manage;
        }

        /// <summary>
        /// Requires an idle, connected tab, a non-empty list, a non-null selection, and at least
        /// one row at Owner or above.
        /// </summary>
        private bool CanEditMany()
        {
            return !this.IsBusy && this.IsConnected && this.Items != null && this.Items.Count > 0 && this.SelectedItems != null && this.SelectedItems.Length >= 0
                && this.Items.Any(d => d.Terminal.Role >= PositionRole.Owner);
        }

        /// <summary>
        /// Gathers what the dialog needs in sequence: first the row's assigned scopes (cached or
        /// fetched), then the unplugged units, either of which may wait on the server. The loading
        /// state covers both waits and is cleared just before the dialog opens.
        /// </summary>
        private void OnEditCommand()
        {
            var curItem = this.SelectedItem();
            var currentContext = this.currentScopeInfo;

            if (curItem?.Terminal == null || currentContext == null)
            {
                return;
            }

            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);
           
            this.GetAssignedScopes(curItem, assignedScopes =>
            {
                this.PrepareUnpluggedUnits(currentContext.Id, unpluggedUnits =>
                {
                    this.BusyState = new ScopeTabBusyState(false, null);

                    // The company id comes from the scope when it has one, otherwise from the
                    // terminal, and the role is passed as its integer value. OnAddCommand passes
                    // true where false is passed here.
                    var viewModel = new TerminalEditViewModel(this.GetScopes, assignedScopes, unpluggedUnits, curItem.Terminal, GetUnitTypes(), currentContext, null, currentContext.CompanyId ?? curItem.Terminal.CompanyId, (int)curItem.Terminal.Role, this.IsUserAdmin, false, this.availableTimeZones);
                    DialogHelper.ShowWindow(new EditTerminalView(){ Model = viewModel }, viewModel, dialogResult =>
                    {
                        if (dialogResult != true)
                        {
                            return;
                        }

                        // The ReloadTerminals wrapper clears this saving state once the callback
                        // below has finished.
                        this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);

                        var terminal = viewModel.GetTerminal();
                        this.ReloadTerminals(refresh: false, callback: () =>
                        {
                            // A unit created in the dialog is announced as created, and any unit
                            // now on the terminal is announced as linked to it.
                            if (viewModel.IsUnitCreated())
                            {
                                this.coreContext.NotifyCreatedUnits(new[] { terminal.Unit });
                            }
                            if (terminal.Unit != null)
                            {
                                this.coreContext.NotifyChangedTerminalUnit(terminal, terminal.Unit);
                            }

                            // Reads the cache again at this point, because notifications or a load
                            // may have replaced it while the dialog was open.
                            unpluggedUnits = this.unpluggedUnits ?? new UnitDto[0];
                            // Handles unplugging: if the terminal had a unit and now has none, the
                            // old unit goes into the unplugged cache unless an entry with its id
                            // is already there.
                            if (terminal.UnitId == null && 
                                curItem.Terminal.UnitId !=null && 
                                curItem.Terminal.Unit != null)
                            {
                                var newUnpluggedList = new List<UnitDto>(unpluggedUnits);
                                
                                if (!newUnpluggedList.Any(unit => unit.UnitId == curItem.Terminal.UnitId.Value))
                                {
                                    newUnpluggedList.Add(curItem.Terminal.Unit.Clone(false));
                                    this.unpluggedUnits = newUnpluggedList.ToArray();
                                }
                            }

                            var newAssignment = viewModel.GetObjectScopesAssignment();

                            // Remove duplicate unit in items list
                            if (terminal.UnitId!=null &&
                                terminal.UnitId != curItem.Terminal.UnitId)
                            {
                                // Keeps each unit on at most one row: any other row still holding
                                // the newly chosen unit is detached by clearing UnitId and Unit on
                                // its DTO. That row is then rebuilt with all of its loaded fields
                                // copied and its status recomputed.
                                for (int index = 0; index < this.Items.Count; index++)
                                {
                                    var oldItem = this.Items[index];
                                    if (oldItem.TerminalId == terminal.TerminalId ||
                                        oldItem.Terminal.UnitId != terminal.UnitId)
                                    {
                                        continue;
                                    }

                                    oldItem.Terminal.UnitId = null;
                                    oldItem.Terminal.Unit = null;
                                    var newOldItem = new ScopeTerminalViewModel(new UnitViewModel(oldItem.Terminal)) { AssignedCompanyName = oldItem.AssignedCompanyName, AssignedScopes = oldItem.AssignedScopes, TerminalOnlineData= oldItem.TerminalOnlineData, LicenseInfo= oldItem.LicenseInfo, LicenseInfoTypes = oldItem.LicenseInfoTypes, SpamDaysCount = oldItem.SpamDaysCount, MaxMessagesPerDay = oldItem.MaxMessagesPerDay, MaxMessagesDay = oldItem.MaxMessagesDay };
                                    newOldItem.UpdateStatus();
                                    this.Items[index] = newOldItem;
                                }

                                // Rebuilds the cache so the newly linked unit leaves it, nulls are
                                // dropped, and the terminal's previous unit is added if it was not
                                // already present. For example, cache {5, 9} with old unit 5 and
                                // new unit 9 gives {5}; cache {9} with old unit 5 also gives {5}.
                                var rebuiltUnpluggedUnit = new List<UnitDto>(unpluggedUnits.Length);
                                bool hasOldUnpluggedUnit = false;

                                foreach (var unit in unpluggedUnits)
                                {
                                    if (unit == null)
                                    {
                                        continue;
                                    }

                                    if (unit.UnitId == terminal.UnitId)
                                    {
                                        continue;
                                    }

                                    if (unit.UnitId == curItem.Terminal.UnitId)
                                    {
                                        hasOldUnpluggedUnit = true;
                                    }

                                    rebuiltUnpluggedUnit.Add(unit);
                                }

                                // if unpluggedUnits didn't include the previous unit of the terminal, add it.
                                if (!hasOldUnpluggedUnit && 
                                    curItem.Terminal.Unit != null)
                                {
                                    rebuiltUnpluggedUnit.Add(curItem.Terminal.Unit.Clone(false));
                                }

                                this.unpluggedUnits = rebuiltUnpluggedUnit.ToArray();
                            }

                            // update current grid item
                            var i = this.Items.IndexOf(curItem);
                            // IndexOf may not find the old row if the list was replaced while the
                            // dialog was open; in that case no row is replaced here.
                            if (i >=0)
                            {
                                // The new row keeps the old row's company, license, spam and
                                // online data, and merges the dialog's scope changes into the old
                                // AssignedScopes.
                                var newItem = new ScopeTerminalViewModel(new UnitViewModel(terminal)) { AssignedScopes = this.UpdateScopeAssignment(curItem.AssignedScopes, newAssignment), TerminalOnlineData = curItem.TerminalOnlineData, AssignedCompanyName= curItem.AssignedCompanyName, LicenseInfo = curItem.LicenseInfo, LicenseInfoTypes = curItem.LicenseInfoTypes,
                                    SpamDaysCount = curItem.SpamDaysCount,
                                    MaxMessagesPerDay = curItem.MaxMessagesPerDay,
                                    MaxMessagesDay = curItem.MaxMessagesDay };
                                newItem.UpdateStatus();
                                this.Items[i] = newItem;
                            }

                            // Announced last, once the local list already reflects the edit.
                            coreContext.NotifyChangedTerminals(new[] { terminal });
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Passes the cached unplugged units to the callback and fetches them for scopeId only when
        /// the cache is null. The cache does not record which scope it came from; LoadItems clears
        /// it whenever a scope's terminals load. A null or unit-less response caches an empty
        /// array, so it is not fetched again until the cache is cleared.
        /// </summary>
        public void PrepareUnpluggedUnits(int scopeId, Action<UnitDto[]> callback)
        {
            if (callback == null)
            {
                return;
            }

            var units = this.unpluggedUnits;

            if (units == null)
            {
                UnitsModel.Instance.RequestUnpluggedUnits(scopeId, unpluggedResponse =>
                {
                    var casheUnits = unpluggedResponse?.Units ?? new UnitDto[0];
                    this.unpluggedUnits = casheUnits;
                    callback(casheUnits);
                });
            }
            else
            {
                callback(units);
            }

        }

        /// <summary>
        /// Every selected row must have a terminal with role at least Administrator; a single row
        /// below that disables deletion of the whole selection. Positions never allow deletion.
        /// </summary>
        private bool CanDelete()
        {
            var currentContext = this.currentScopeInfo;

            var confirmationSelection =this.SelectedItems;

            if (confirmationSelection == null || confirmationSelection.Length == 0 || currentContext == null || currentContext.IsPosition)
            {
                return false;
            }

            foreach (var item in confirmationSelection)
            {
                if (this.IsBusy ||
                    this.IsReadOnly ||
                    !this.IsConnected ||
                    item?.Terminal == null ||
                    item.Terminal.Role < PositionRole.Administrator)
                {
                    return false;
                }
            }

            return true;
        }

        private void OnDeleteCommand()
        {
            var selection = this.SelectedItems;
            if (selection == null || selection.Length == 0)
            {
                return;
            }

            // Asks a Yes/No question; only an explicit Yes continues.
            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText, b =>
            {
                if (b != true)
                {
                    return;
                }

                this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorDeleting);

                // ids
                var ids = new int[selection.Length];

                // Ids, rows and DTOs are taken from the selection captured before the question, in
                // the same order, so the server request and the local removal cover the same
                // terminals.
                var deleteTerminals = new List<ScopeTerminalViewModel>(this.SelectedItems.Length);
                var deletedDtos = new List<TerminalDto>(this.SelectedItems.Length); 

                for (int i = 0; i < selection.Length; i++)
                {
                    ids[i] = selection[i].TerminalId;
                    deleteTerminals.Add(selection[i]);
                    deletedDtos.Add(selection[i].Terminal);
                }

                TerminalsModel.Instance.RequestDeleteTerminals(ids, response =>
                {
                    // The reload wrapper clears the deleting state whether or not the server
                    // succeeded. Only on success are rows removed and the cache and listeners
                    // updated.
                    this.ReloadTerminals(refresh: false, callback: () =>
                    {
                        if (response == null || !response.Result)
                        {
                            return;
                        }

                        var rebuiltUnpluggedUnits = new List<UnitDto>(this.unpluggedUnits ?? new UnitDto[0]);

                        foreach (var terminal in deleteTerminals)
                        {
                            if (terminal == null)
                            {
                                continue;
                            }

                            // Units of deleted terminals become unplugged, added once per id.
                            if (terminal.Terminal?.UnitId != null &&
                                terminal.Terminal.Unit != null &&
                                !rebuiltUnpluggedUnits.Any(unit => unit.UnitId == terminal.Terminal.UnitId.Value))
                            {
                                rebuiltUnpluggedUnits.Add(terminal.Terminal.Unit.Clone(false));
                            }

                            this.Items.Remove(terminal);
                        }

                        this.unpluggedUnits = rebuiltUnpluggedUnits.ToArray();

                        // Listeners receive the DTOs as they were when the selection was captured.
                        this.coreContext.NotifyDeletedTerminals(deletedDtos);
                    });
                });
            }, MessageButtons.YesNo, Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Adding needs a scope that is not a position and whose RoleId has a value of at least
        /// Manage. The rows do not matter, so an empty scope still allows adding.
        /// </summary>
        private bool CanAdd()
        {
            var curItem = this.currentScopeInfo;
            return this.IsConnected && !this.IsBusy && !this.IsReadOnly && curItem != null && !curItem.IsPosition && curItem.RoleId.HasValue && curItem.RoleId >= (int)PositionRole.Manage;
        }

        /// <summary>
        /// The new terminal starts from a template with an empty device id and configurator access
        /// Any. The scope must belong to a company, because its CompanyId value is passed to the
        /// dialog.
        /// </summary>
        private void OnAddCommand()
        {
            var originalScopeInfo = this.currentScopeInfo;
            if (originalScopeInfo == null || originalScopeInfo.CompanyId == null)
            {
                return;
            }

            var terminalTemplate = new TerminalDto() { DeviceId = new DeviceId(string.Empty, Guid.Empty), ConfiguratorAccessType = TerminalConfigAccessType.Any};
            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);
            this.PrepareUnpluggedUnits(originalScopeInfo.Id, unpluggedUnits => 
                {
                    this.BusyState = new ScopeTabBusyState(false, null);
                    var viewModel = new TerminalEditViewModel(this.GetScopes, new int[0], unpluggedUnits, terminalTemplate, this.GetUnitTypes(), originalScopeInfo, originalScopeInfo.Id, originalScopeInfo.CompanyId.Value, originalScopeInfo.RoleId, this.IsUserAdmin, true, this.availableTimeZones);
                    DialogHelper.ShowWindow(new EditTerminalView() { Model = viewModel }, viewModel, dialogResult =>
                    {
                        if (dialogResult != true)
                        {
                            return;
                        }

                        this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);

                        var terminal = viewModel.GetTerminal();
                        this.ReloadTerminals(refresh: false, callback: () =>
                        {
                            if (viewModel.IsUnitCreated())
                            {
                                this.coreContext.NotifyCreatedUnits(new[] { terminal.Unit });
                            }
                            if (terminal.Unit != null)
                            {
                                this.coreContext.NotifyChangedTerminalUnit(terminal, terminal.Unit);
                            }

                            var assignment = viewModel.GetObjectScopesAssignment();
                            // The new row's scopes are the dialog's assigned scopes applied to an
                            // empty list. The row is appended to the end of Items and becomes the
                            // only selected row.
                            var newItem = new ScopeTerminalViewModel(new UnitViewModel(terminal)) { AssignedScopes = this.UpdateScopeAssignment(new int[0], assignment) };
                            this.Items.Add(newItem);
                            this.SelectedItems = new ScopeTerminalViewModel[] { newItem };

                            this.coreContext.NotifyCreatedTerminals(new[] { terminal });
                        });
                    });
                });
        }


        /// <summary>
        /// Walks up the parent chain from the current scope to the first scope of type Company and
        /// uses that scope's CompanyId, falling back to the current scope's CompanyId. For example,
        /// a group under a department under a company resolves to the company's id.
        /// </summary>
        private void OnAddGroupCommand()
        {
            var currentContext = this.currentScopeInfo;
            if (currentContext == null || currentContext.CompanyId == null)
            {
                return;
            }

            var rootScope = currentContext;
            while (rootScope != null && rootScope.ScopeType != ScopeType.Company)
            {
                rootScope = rootScope.GetParentScopeInfo();
            }

            var scopeParentId = (rootScope?.CompanyId != null ? rootScope?.CompanyId : currentContext.CompanyId)??-1;
            var viewModel = new AddManyTerminalsDialogViewModel(this.GetScopes, this.GetUnitTypes(), currentContext.Id, scopeParentId, this.IsUserAdmin, currentContext.RoleId, currentContext, this.availableTimeZones);
            DialogHelper.ShowWindow(new AddTerminalsView() { Model = viewModel }, viewModel, dialogResult =>
            {
                // Terminals and units are read before the result check. A result other than true
                // still continues when the dialog reports terminals; only a non-true result with
                // no terminals returns.
                var terminals = viewModel.GetTerminals();
                var units = viewModel.GetUnits();

                if (dialogResult != true)
                {
                    if (terminals == null || terminals.Length == 0)
                    {
                        return;
                    }   
                }

                this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);
                try
                {
                    this.ReloadTerminals(refresh: false, callback: () =>
                    {
                        // Builds a new list from the existing rows plus one row per new terminal,
                        // announces the created units and terminals, and then replaces Items as a
                        // whole, which raises the Items change and re-checks commands.
                        var newItems = new List<ScopeTerminalViewModel>(this.Items.Count + terminals.Length);
                        newItems.AddRange(this.Items);
                        newItems.AddRange(terminals.Select(x => new ScopeTerminalViewModel(new UnitViewModel(x))));

                        this.coreContext.NotifyCreatedTerminalUnits(units);
                        this.coreContext.NotifyCreatedTerminals(terminals);

                        this.Items = new ObservableCollection<ScopeTerminalViewModel>(newItems);
                    });
                }
                catch (Exception ex)
                {
                    // If starting the reload throws, the non-refresh reload runs again without the
                    // callback so that the busy state is cleared, and the error goes to the
                    // exception policy.
                    this.ReloadTerminals(refresh: false);
                    ExceptionPolicy.Instance.HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Raises CanExecuteChanged on all twelve commands. It is called after every change to the
        /// busy, connection, read-only, selection or Items state.
        /// </summary>
        private void UpdateCommands()
        {
            this.AddCommand.RaiseCanExecuteChanged();
            this.AddGroupCommand.RaiseCanExecuteChanged();
            this.EditCommand.RaiseCanExecuteChanged();
            this.DeleteCommand.RaiseCanExecuteChanged();
            this.RefreshCommand.RaiseCanExecuteChanged();
            this.MoveCommand.RaiseCanExecuteChanged();
            this.ShareCommand.RaiseCanExecuteChanged();
            (this.DownloadTerminalsProfilesCommand).RaiseCanExecuteChanged();
            (this.ExportTerminalsToXlsCommand).RaiseCanExecuteChanged();
            (this.OlapDeviceExportCommand).RaiseCanExecuteChanged();
            (this.AssignTerminalsToCompanyCommand).RaiseCanExecuteChanged();
            this.EditManyCommand.RaiseCanExecuteChanged();
        }

        #region IScopeTabViewModel

        // IScopeTabViewModel.SetCurrentScope
        void IScopeTabViewModel.SetCurrentScope(IScopeInfo scopeInfo)
        {
            // Only records the scope and blocks unit notifications; the previous scope's rows stay
            // in place until a refresh loads the new ones.
            this.currentScopeInfo = scopeInfo;
            this.isScopeAlreadyChanged = false;
        }

        // IScopeTabViewModel.Refresh
        void IScopeTabViewModel.Refresh()
        {
            // Ignored while busy, matching the Refresh command.
            if (this.CanRefresh())
            {
                this.ReloadTerminals(refresh: true);
            }
        }

        #endregion

        #region IScopeTabUsesConnection

        void IScopeTabUsesConnection.OnConnectionChanged(bool isConnected)
        {
            this.IsConnected = isConnected;
        }

        #endregion

        #region IScopeTabSupportsSearch

        // IScopeTabSupportsSearch.SearchPlaceholderText
        string IScopeTabSupportsSearch.SearchPlaceholderText => Resources.TerminalTabViewModel_SearchPlaceholderText;

        // IScopeTabSupportsSearch.SetFullTextSearch
        void IScopeTabSupportsSearch.SetFullTextSearch(string text)
        {
            this.FullTextSearch = text;
        }

        #endregion

        /// <summary>
        /// Marks the end of a full refresh: clears busy state, re-checks commands, and from then on
        /// lets the unit notification handlers patch rows.
        /// </summary>
        private void OnItemsRefreshed()
        {
            this.BusyState = new ScopeTabBusyState(false, null);
            this.UpdateCommands();
            this.isScopeAlreadyChanged = true;
        }

        private void OnAssignTerminalsWizardClosed(bool? result)
        {
            if (result == true)
            {
                // Runs only on success, and re-sends the filter and sort notifications without
                // fetching the rows again.
                this.ReloadTerminals(refresh: false);
            }
        }
    }
}
