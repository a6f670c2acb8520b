/*
 * Keeps the unit list of one scope tab in step with the server and with the other tabs, and drives
 * the dialogs and wizards that change units. BeginRefreshData loads the units of the current scope
 * or position into Items and clears the selection, then reports the loaded DTOs to the shared
 * CoreScopeContext. Add, edit, delete, share, move and mass-edit each open a dialog or wizard and
 * apply their result inside a RefreshData(false, callback) pass, which runs the callback on the UI
 * thread, re-sorts, clears the busy state and re-evaluates every command's can-execute. Terminal
 * events from CoreScopeContext patch rows in place, but only after the first busy-showing refresh
 * has set isInitSuccess. BusyState, IsConnected, Items, SelectedItems and currentScopeInfo are the
 * shared state that the CanExecute methods read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RecalculationModels;
using RecalculationFinish;
using UnitScopes;
using EditUnitViewModel = Scout.Plugins.Core.Client.Manager.Units.AddEditUnitViewModel;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Features;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Units.EditManyWizard;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories;
using Scout.Plugins.Core.Client.Manager.Units.ScopesWizards;
using Scout.Plugins.Core.Client.Manager.Units.UnitNotes;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.UnitHistories;

namespace Scout.Plugins.Core.Client.Manager.Units
{
    /// <summary>
    ///     View model that is an adapter between manager and view in unit module
    /// </summary>
    public class UnitTabViewModel: ViewModelBase, IScopeTabViewModel,
        IScopeTabSupportsSearch, IScopeTabUsesConnection, IScopeTabCanBeBusy
    {
        #region events

        /// <summary>
        /// Raised by ExportTerminalsToXlsCommand with empty arguments; the export work itself is
        /// left to whoever subscribes.
        /// </summary>
        public event EventHandler ExportClick;
        public DelegateCommand ExportTerminalsToXlsCommand { get; private set; }

        public DelegateCommand RecalculateCommand { get; private set; }

        #endregion events

        /// <summary>
        /// Invoked again each time the edit, add or mass-edit dialog opens, so those dialogs get
        /// the current list of unit types and not a snapshot taken at construction.
        /// </summary>
        private readonly Func<UnitTypeDto[]> getUnitTypes;

        /// <summary>
        /// Set only through IScopeTabViewModel.SetCurrentScope. It may be null until then, and
        /// every CanExecute that needs it returns false while it is null.
        /// </summary>
        private IScopeInfo currentScopeInfo;

        private readonly OlsonTimeZoneViewModel[] availableTimeZones;

        /// <summary>
        /// Lazily filled cache for PrepareUnpluggedUnits. Once set, it is never cleared in this
        /// class.
        /// </summary>
        private UnitDto[] unpluggedUnits;
        private readonly IRecalculationRepository recalculationRepository;

        /// <summary>
        /// Passed to the edit dialog and to the share, move and recalculation wizard contexts,
        /// which call it themselves to get the list of scopes.
        /// </summary>
        private readonly Func<ScopeDto[]> getScopes;
        /// <summary>
        /// Shared hub between tabs. This class both subscribes to its terminal events and calls its
        /// Notify* methods after local changes.
        /// </summary>
        private readonly CoreScopeContext coreContext;

        private string fullTextSearch;
        private ScopeTabBusyState busyState;
        private bool isConnected;
        private bool isReadOnly;
        /// <summary>
        /// Replaced as a whole array, never mutated in place, so each change goes through the
        /// setter and re-raises the commands' can-execute.
        /// </summary>
        private UnitViewModel[] selectedItems;
        private ObservableCollection<UnitViewModel> items;
        private bool isUserAdmin;
        /// <summary>
        /// Computed once in the constructor and never updated, so the recalculation UI stays hidden
        /// or shown for the whole life of this tab.
        /// </summary>
        private readonly bool isRecalculationVisible;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnitTabViewModel(CoreScopeContext coreContext, OlsonTimeZoneViewModel[] availableTimeZones,
            Func<UnitTypeDto[]> getUnitTypes, Func<ScopeDto[]> getScopes)
        {
            // Assigned to the field and not through the BusyState property, because the property
            // setter calls RaiseCommandsCanExecute and the commands do not exist yet at this
            // point.
            busyState = new ScopeTabBusyState(false, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            this.availableTimeZones = availableTimeZones;
            this.getUnitTypes = getUnitTypes;
            this.getScopes = getScopes;
            this.coreContext = coreContext;

            // Resolved once. It is used both for the health check before the recalculation wizard
            // opens and inside the wizard's finish page.
            recalculationRepository = RepositoryController.Instance.GetRepository<IRecalculationRepository>();

            #region init commands
            // All commands must be created before RaiseCommandsCanExecute runs below, because it
            // calls RaiseCanExecuteChanged on every one of them without null checks.
            AddCommand = new DelegateCommand(ExecuteAdd, CanExecuteAdd);
            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
            EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
            RefreshCommand = new DelegateCommand(ExecuteRefresh, CanExecuteRefresh);

            ShowNotesCommand = new DelegateCommand(ExecuteShowNotes, CanExecuteShowNotes);
            ShareCommand = new DelegateCommand(ExecuteShare, CanShare);
            MoveCommand = new DelegateCommand(ExecuteMove, CanMove);

            EditManyCommand = new DelegateCommand(ExecuteEditMany, CanExecuteEditMany);

            ExportTerminalsToXlsCommand = new DelegateCommand(ExecuteExportTerminalsToXls, CanExecuteExportTerminalsXls);
            RecalculateCommand = new DelegateCommand(ExecuteRecalculate, CanExecuteRecalculate);
            #endregion init commands

            // A missing session counts as non-admin. IsUserAdmin has a plain private setter that
            // raises nothing, and it also gates CanExecuteRecalculate and is passed into the edit
            // dialogs.
            var session = ScoutServerConnection.Instance.CurrentSession;
            IsUserAdmin = session != null && session.IsAdmin();
            // The && short-circuits, so the capability lookup is attempted only for admins.
            isRecalculationVisible = IsUserAdmin && IsRecalculationSupported();

            // Gives the view a first can-execute evaluation. With no scope set and no connection
            // yet, most commands start disabled.
            RaiseCommandsCanExecute();

            // The handlers are attached at once, but each returns early until isInitSuccess is set
            // by the first completed busy refresh, so events that arrive before the list has
            // loaded are dropped.
            coreContext.ChangedTerminalUnit += OnChangedTerminalUnit;
            coreContext.CreatedTerminals += OnCreatedTerminals;
            coreContext.ChangedTerminals += OnChangedTerminals;
            coreContext.DeletedTerminals += OnDeletedTerminals;

            // Starts as an empty collection rather than null, so the export can-execute and the
            // terminal handlers see Count 0 until the first load.
            Items = new ObservableCollection<UnitViewModel>();
        }
        
        /// <summary>
        /// Becomes true in ExecuteRefreshDataInThread, the completion callback of
        /// RefreshData(true). It is never reset to false.
        /// </summary>
        private bool isInitSuccess;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRecalculationSupported()
        {
            // Asks the capability model for the supported-services metadata and checks it without
            // blocking the caller.
            var getUnitConfigType = CapabilityModel.Instance.GetCapabilitiesAsync(
                Platform.Metadata.SupportedServices.SupportedServicesMetadataView.Key);

            // A zero timeout only checks whether the task has already completed. If the
            // capabilities are not cached yet, recalculation is reported as unsupported and stays
            // that way because the result is stored in a readonly field.
            if (!getUnitConfigType.Wait(TimeSpan.Zero))
            {
                return false;
            }

            var supportedSvcView = new Platform.Metadata.SupportedServices.SupportedServicesMetadataView(
                getUnitConfigType.Result);

            // The platform configuration type must match this fixed identifier, ignoring case, for
            // recalculation to be offered.
            return string.Equals(
                supportedSvcView.PlatformConfigurationType,
                "B41C0D9777C94E1189B131BB0BA42F9D",
                StringComparison.InvariantCultureIgnoreCase);
        }

        #region EventHandler

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDeletedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            // Clears the terminal from every row whose current terminal id is in the deleted
            // batch. Null batches and null entries are ignored.
            if (!isInitSuccess)
                return;
            if (terminals == null)
                return;

            // Keyed by terminal id only, so duplicate entries in the batch collapse to one key and
            // the DTO values are never read.
            var dic = new Dictionary<int, TerminalDto>();
            foreach (var terminal in terminals)
            {
                if (terminal == null)
                    continue;
                dic[terminal.TerminalId] = terminal;
            }

            for (var i = 0; i < this.Items.Count; i++)
            {
                var unitViewModel = this.Items[i];
                if (unitViewModel == null)
                    continue;
                if (unitViewModel.Unit == null)
                    continue;
                if (unitViewModel.Unit.Terminal == null)
                    continue;

                var terminal = unitViewModel.Unit.Terminal;
                if (!dic.ContainsKey(terminal.TerminalId))
                    continue;

                // The row is replaced with a new view model rather than updated in place. Setting
                // by index makes the ObservableCollection raise a Replace change, so bound views
                // redraw that row. The scope list is carried over to the new row.
                unitViewModel.Unit.Terminal = null;
                var newVm = new UnitViewModel(unitViewModel.Unit)
                {
                    AssignedScopes = unitViewModel.AssignedScopes
                };
                this.Items[i] = newVm;
            }

            // Nothing is reloaded here. The call only re-sorts, re-raises the search text and
            // re-evaluates the commands on the UI thread.
            RefreshData(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChangedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            if (!isInitSuccess)
                return;
            if (terminals == null)
                return;

            // Two lookups are built. terminalsById finds rows whose current terminal changed.
            // terminalsByUnitId is keyed by the unit id the terminal now belongs to and finds
            // rows that should now show it. When a batch has duplicate keys, the last entry wins.
            var terminalsById = new Dictionary<int, TerminalDto>();
            var terminalsByUnitId = new Dictionary<int, TerminalDto>();
            foreach (var terminal in terminals)
            {
                if (terminal == null)
                    continue;
                terminalsById[terminal.TerminalId] = terminal;

                if (terminal.UnitId.HasValue)
                {
                    terminalsByUnitId[terminal.UnitId.Value] = terminal;
                }
            }

            for (var i = 0; i < this.Items.Count; i++)
            {
                var unitViewModel = this.Items[i];
                if (unitViewModel == null)
                    continue;
                if (unitViewModel.Unit == null)
                    continue;

                // First pass: a row whose terminal appears in the batch keeps it only if the
                // updated DTO still points at this unit. For example, if terminal 7 now has UnitId
                // 2, the row for unit 1 that showed terminal 7 gets null.
                if (unitViewModel.Unit.Terminal != null)
                {
                    var terminal = unitViewModel.Unit.Terminal;
                    TerminalDto dtoFromAnotherUnit;
                    if (terminalsById.TryGetValue(terminal.TerminalId, out dtoFromAnotherUnit))
                    {
                        unitViewModel.Unit.Terminal = (dtoFromAnotherUnit.UnitId == unitViewModel.UnitId)
                            ? dtoFromAnotherUnit
                            : null;
                        var newVm = new UnitViewModel(unitViewModel.Unit)
                        {
                            AssignedScopes = unitViewModel.AssignedScopes
                        };
                        this.Items[i] = newVm;
                    }
                }

                TerminalDto dtoFromMyUnit;
                // Second pass: a row whose unit id is the new owner of a terminal in the batch
                // gets that DTO. In the same example, the row for unit 2 now shows terminal 7.
                // When both passes match, the second replacement is the one left in Items.
                if (terminalsByUnitId.TryGetValue(unitViewModel.UnitId, out dtoFromMyUnit))
                {
                    unitViewModel.Unit.Terminal = dtoFromMyUnit;
                    var newVm = new UnitViewModel(unitViewModel.Unit)
                    {
                        AssignedScopes = unitViewModel.AssignedScopes
                    };
                    this.Items[i] = newVm;
                }
            }

            RefreshData(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChangedTerminalUnit(TerminalDto terminal, UnitDto unit)
        {
            // Applies a single terminal-to-unit reassignment, replacing only the first row whose
            // UnitId matches unit.UnitId.
            if (!isInitSuccess)
                return;
            if (terminal == null || unit == null)
                return;

            for (var i = 0; i < this.Items.Count; i++)
            {
                var unitViewModel = this.Items[i];
                if (unitViewModel == null)
                    continue;
                if (unitViewModel.Unit == null)
                    continue;
                if (unitViewModel.UnitId != unit.UnitId)
                    continue;

                // The row is given clones of the incoming terminal and unit rather than the
                // instances raised with the event.
                var cloneTerminal = terminal.Clone(false);
                var newUnit = unit.Clone(false);
                // The role is taken from the existing row, not from the incoming unit DTO, so the
                // user's permission level shown in this tab is kept.
                newUnit.Role = unitViewModel.Role;
                newUnit.Terminal = cloneTerminal;
                var newVm = new UnitViewModel(newUnit)
                {
                    AssignedScopes = unitViewModel.AssignedScopes
                };
                this.Items[i] = newVm;
                // Stops after the first matching row, so a second row with the same unit id would
                // not be updated.
                break;
            }

            RefreshData(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCreatedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            if (!isInitSuccess)
                return;
            if (terminals == null)
                return;

            // Keyed by the owning unit id. Terminals with no UnitId cannot be placed on any row
            // and are skipped, and for two terminals with the same UnitId the later one wins.
            var dic = new Dictionary<int, TerminalDto>();
            foreach (var terminal in terminals)
            {
                if (terminal == null)
                    continue;
                if (terminal.UnitId == null)
                    continue;
                dic[terminal.UnitId.Value] = terminal;
            }

            for (var i = 0; i < this.Items.Count; i++)
            {
                var unitViewModel = this.Items[i];
                if (unitViewModel == null)
                    continue;
                if (unitViewModel.Unit == null)
                    continue;

                TerminalDto terminal;
                if (dic.TryGetValue(unitViewModel.UnitId, out terminal))
                {
                    unitViewModel.Unit.Terminal = terminal;
                    var newVm = new UnitViewModel(unitViewModel.Unit)
                    {
                        AssignedScopes = unitViewModel.AssignedScopes
                    };
                    this.Items[i] = newVm;
                }
            }

            RefreshData(false);
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteExportTerminalsToXls()
        {
            // Only raises ExportClick; the subscriber does the export.
            this.ExportClick?.Invoke(this, EventArgs.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteExportTerminalsXls()
        {
            // This is the one CanExecute here that ignores IsBusy and IsConnected. It only needs a
            // non-empty list.
            return Items != null && Items.Count > 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteRecalculate()
        {
            // If the recalculation service fails its health check, an alert is shown and no wizard
            // opens.
            if (!recalculationRepository.Health())
            {
                DialogHelper.ShowAlertMessage(
                    ErrorLevel.MildError, Resources.UnitsViewModel_RecalculationNotAvailable);
                return;
            }

            // CanExecuteRecalculate has already required a non-null scope before this command can
            // run.
            var unloadingScopeId = currentScopeInfo.Id;
            // Only units where the user's role is Owner or higher are offered, wrapped in new
            // UnitViewModel instances so the wizard does not edit the tab's rows.
            var assignedUnits = Items != null
                ? Items.Where(unit => unit.Unit != null && unit.Unit.Role >= PositionRole.Owner)
                       .Select(unit => new UnitViewModel(unit))
                       .ToList()
                : new List<UnitViewModel>();
            // Selected ids are passed so the wizard can preselect them. Selected rows below Owner
            // are still included here even though they are not in context.Units.
            var selectedUnitIds = SelectedItems != null
                ? new HashSet<int>(SelectedItems.Select(unitViewModel => unitViewModel.UnitId))
                : new HashSet<int>();

            // A single UnitScopeModel is shared by all four pages, which is how choices made on
            // one page reach the finish page.
            var context = new UnitScopeModel(getScopes);
            context.SetUnloadingScopeId(unloadingScopeId);
            context.Units = assignedUnits;
            context.SetSelectedUnitIds(selectedUnitIds);

            var welcomeModel = new RecalculationWelcomeModel(context);
            var welcomePage = new RecalculationWizards.WelcomePageView();
            welcomePage.SetViewModel(welcomeModel);

            var unitsModel = new RecalculationUnitsModel(context);
            var unitsPage = new RecalculationWizards.UnitsPageView();
            unitsPage.SetViewModel(unitsModel);

            var settingsModel = new SettingsPages.SettingsPageViewModel(context);
            var settingsPage = new RecalculationWizards.SettingsPageView();
            settingsPage.SetViewModel(settingsModel);

            var finishModel = new RecalculationFinishViewModel(context, recalculationRepository);
            var finishPage = new RecalculationWizards.FinishPageView { ViewModel = finishModel };

            // Pages run in this order: welcome, units, settings, finish. The finish model is the
            // one holding the repository.
            var workflow = new RecalculationWizards.DataWizardWorkflow(new List<WizardPage>
            {
                new WizardPage(welcomePage, welcomeModel, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(unitsPage, unitsModel, Resources.UnitsRecalculationPageViewModel_PageTitle),
                new WizardPage(settingsPage, settingsModel, Resources.UnitsRecalculationDatePageViewModel_PageTitle),
                new WizardPage(finishPage, finishModel, Resources.FinishPageViewModel_PageTitle)
            });

            // The close callback ignores the result, so a finished recalculation does not refresh
            // this tab.
            Wizard.Show(workflow, Resources.UnitsViewModel_RecalculationCommandTooltip, _ => { }, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteRecalculate()
        {
            var scopeInfo = this.currentScopeInfo;
            // Recalculation needs a connection, an idle tab, a current scope and an admin session.
            return IsConnected && !IsBusy && scopeInfo != null && IsUserAdmin;
        }

        #region search
        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged. BeginRefreshData
        /// also raises it after every refresh so search bindings run again against new rows.
        /// </summary>
        public string FullTextSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.fullTextSearch; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.fullTextSearch = value;
                RaisePropertyChanged(nameof(FullTextSearch));
            }
        }
        #endregion search

        #region Busy Interface

        public string BusyTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BusyState.BusyTitle; }
        }

        public override bool IsBusy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BusyState.IsBusy; }
        }

        public ScopeTabBusyState BusyState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return busyState; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Each assignment raises IsBusy, BusyTitle and BusyDetail, re-evaluates all
                // commands and raises BusyChanged. Most CanExecute methods check IsBusy, so
                // setting busy disables them in one step.
                busyState = value;
                RaisePropertyChanged(nameof(IsBusy));
                RaisePropertyChanged(nameof(BusyTitle));
                RaisePropertyChanged("BusyDetail");
                RaiseCommandsCanExecute();
                OnBusyChanged(value);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnBusyChanged(ScopeTabBusyState state)
        {
            this.BusyChanged?.Invoke(this, state);
        }

        /// <summary>
        /// Explicit interface implementation that returns the same value as the public property.
        /// </summary>
        ScopeTabBusyState IScopeTabCanBeBusy.BusyState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BusyState; }
        }

        public event EventHandler<ScopeTabBusyState> BusyChanged;

        #endregion

        #region Connection
        /// <summary>
        /// Set from IScopeTabUsesConnection.OnConnectionChanged. There is no equality check, so
        /// every notification re-evaluates the commands.
        /// </summary>
        public bool IsConnected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isConnected; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isConnected = value;
                RaisePropertyChanged(nameof(IsConnected));
                RaiseCommandsCanExecute();
            }
        }
        #endregion Connection

        public bool IsReadOnly
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isReadOnly; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Returns early when the value is unchanged, so IsReadOnly and IsEditable are
                // raised only on a real change.
                if(isReadOnly == value)
                {
                    return;
                }
                isReadOnly = value;
                RaisePropertyChanged(nameof(IsReadOnly));
                RaisePropertyChanged(nameof(IsEditable));
                RaiseCommandsCanExecute();
            }
        }
        public bool IsEditable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return !isReadOnly; }
        }

        public UnitViewModel[] SelectedItems
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return selectedItems; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // No equality check; every assignment, including setting an empty array after a
                // refresh, re-evaluates the commands.
                selectedItems = value;
                RaisePropertyChanged(nameof(SelectedItems));
                RaiseCommandsCanExecute();
            }
        }

        public ObservableCollection<UnitViewModel> Items
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return items; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Only whole-collection replacements go through here. In-place Add, Remove and
                // index sets do not re-raise can-execute; the RefreshData(false) wrapper does that
                // after its callback instead.
                items = value;
                RaisePropertyChanged(nameof(Items));
                RaiseCommandsCanExecute();
            }
        }
        public DelegateCommand AddCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand ShowNotesCommand { get; private set; }
        public DelegateCommand ShareCommand { get; private set; }
        public DelegateCommand MoveCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand EditManyCommand { get; private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteEditMany()
        {
            // The wizard works on clones of the rows, so edits made inside it are not applied to
            // Items until the success path below merges them back.
            var context = new UnitMassEditWizardContext
            {
                Units = Items != null
                    ? Items.Where(unit => unit.Unit != null).Select(unit => unit.Clone()).ToArray()
                    : new UnitViewModel[0],
                UnitTypes = getUnitTypes() ?? new UnitTypeDto[0],
                TimeZones = availableTimeZones,
                SelectedUnitIds = SelectedItems != null
                    ? new HashSet<int>(SelectedItems.Select(unitViewModel => unitViewModel.UnitId).ToArray())
                    : new HashSet<int>()
            };

            var welcomePage = new EditManyWizard.WelcomePageViewModel(context);
            var welcomeView = new EditManyWizard.WelcomePageView
            {
                ViewModel = welcomePage
            };

            var unitsPage = new EditManyWizard.UnitsPageViewModel(context);
            var unitsView = new EditManyWizard.UnitsPageView
            {
                ViewModel = unitsPage
            };

            var massEditPage = new MassEditViewModel(context);
            var massEditView = new MassEditView()
            {
                Model = massEditPage
            };

            var propertiesValidatingPage = new ValidationViewModel(context);
            var propertiesValidatingView = new ValidationView
            {
                Model = propertiesValidatingPage
            };

            var finishPage = new EditManyWizard.FinishPageViewModel(context);
            var finishView = new EditManyWizard.FinishPageView
            {
                ViewModel = finishPage
            };

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>
            {
                new WizardPage(welcomeView, welcomePage, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(unitsView, unitsPage, Resources.EditMany_UnitsPageViewModel_PageTitle),
                new WizardPage(massEditView, massEditPage, Resources.EditMany_PropertiesPageViewModel_PageTitle),
                new WizardPage(propertiesValidatingView, propertiesValidatingPage, Resources.EditMany_ValidationViewModel_PageTitle),
                new WizardPage(finishView, finishPage, Resources.FinishPageViewModel_PageTitle)
                {
                    CanCancel = false
                }
            });

            Wizard.Show(workflow, Resources.UnitsViewModel_EditManyCommandTooltip, result =>
            {
                // Only an explicit true result applies the changes; false or null leave the list
                // as it was.
                if (result != true)
                    return;
                RefreshData(false, () =>
                {
                    var validUnits = context.GetValidSelectedUnits();

                    // Valid units are indexed by UnitId; if two share an id, the later one wins.
                    var validsMap = new Dictionary<int, UnitViewModel>(validUnits.Length);

                    foreach (var viewModel in validUnits)
                    {
                        var unit = viewModel?.Unit;
                        if (unit == null)
                            continue;

                        var clone = new UnitViewModel(unit);
                        validsMap[clone.UnitId] = clone;
                    }

                    // The selection is cleared before Items is rebuilt, so no stale row objects
                    // stay selected.
                    this.SelectedItems = new UnitViewModel[0];

                    var newUnits = new List<UnitViewModel>(Items.Count);
                    var newUnitsDto = new List<UnitDto>(Items.Count);

                    // Items keeps its order. Each row is either replaced by its edited clone or
                    // kept as it is, so unedited units and rows without a Unit stay where they
                    // were.
                    foreach (var viewModel in Items)
                    {
                        var unit = viewModel?.Unit;
                        if (unit == null)
                            continue;

                        UnitViewModel valid;
                        if (validsMap.TryGetValue(viewModel.UnitId, out valid))
                        {
                            // Role and assigned scopes are copied from the current row, so the
                            // edited clone does not lose the user's role or the scope list loaded
                            // earlier.
                            valid.Role = viewModel.Role;
                            valid.AssignedScopes = viewModel.AssignedScopes;
                            newUnits.Add(valid);
                            newUnitsDto.Add(valid.Unit);
                        }
                        else
                        {
                            newUnits.Add(viewModel);
                        }
                    }

                    // Replacing the whole collection goes through the Items setter, which raises
                    // Items and re-evaluates the commands.
                    Items = new ObservableCollection<UnitViewModel>(newUnits);

                    // Only the DTOs that were actually replaced are reported to other tabs.
                    this.coreContext.NotifyChangedUnits(newUnitsDto);
                });
            }, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UnitViewModel GetSingleSelectedItem()
        {
            // Copies the reference first so a concurrent SelectedItems assignment cannot change
            // the array between the length check and the read.
            var selectedItemsCopy = this.SelectedItems;
            if (selectedItemsCopy == null || selectedItemsCopy.Length != 1)
                return null;

            // Length is 1 at this point, so the index is always 0.
            return selectedItemsCopy[selectedItemsCopy.Length - 1];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteShowNotes()
        {
            var selectedItem = GetSingleSelectedItem();
            if (selectedItem == null)
                return;

            // Notes are always fetched from the server. The dialog is built inside the response
            // callback, so nothing shows if no response arrives.
            UnitsModel.Instance.RequestUnitNotes(
                selectedItem.UnitId,
                unitNotes =>
                {
                    // A null response or a null notes list still opens the dialog, just with no
                    // notes in it.
                    var notesViewModel = new UnitNotesViewModel(selectedItem.UnitId, selectedItem.Name);
                    if (unitNotes != null && unitNotes.UnitNotes != null)
                    {
                        foreach (var note in unitNotes.UnitNotes)
                        {
                            var noteViewModel = new UnitNoteViewModel(note);
                            notesViewModel.UnitNotes.Add(noteViewModel);
                        }
                    }
                    notesViewModel.Refresh();

                    var notesView = new UnitNotesView {Model = notesViewModel};
                    // The view is created before the scroll call, then the window is shown, so the
                    // latest notes are in view when it opens.
                    notesViewModel.ScrollToTheEnd();
                    DialogHelper.ShowWindow(notesView, notesViewModel, null);
                });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteShowNotes()
        {
            var selectedItem = GetSingleSelectedItem();
            // Needs exactly one selected row with a Unit; unlike edit, no scope or role is
            // required.
            return !IsBusy && IsConnected && selectedItem?.Unit != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanShare()
        {
            var currentScopeInfo = this.currentScopeInfo;
            // Sharing needs a non-position scope and at least one unit where the user is Owner or
            // above. The condition is identical to CanMove.
            return !IsBusy && IsConnected && Items != null && Items.Count > 0 && currentScopeInfo != null && !currentScopeInfo.IsPosition && Items.Any(unit=>unit.Unit!=null && unit.Unit.Role >= PositionRole.Owner);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanMove()
        {
            var currentScopeInfo = this.currentScopeInfo;
            return !IsBusy && IsConnected && Items != null && Items.Count > 0 && currentScopeInfo != null && !currentScopeInfo.IsPosition && Items.Any(unit=>unit.Unit!=null && unit.Unit.Role >= PositionRole.Owner);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteShare()
        {
            // As in recalculation, only Owner-or-higher units are copied into the wizard context.
            var context = new UnitScopeState(getScopes)
            {
                Units = Items != null ? Items.Where(unit => unit.Unit != null && unit.Unit.Role >= PositionRole.Owner)
                                            .Select(unit => new UnitViewModel(unit))
                                            .ToList() : new List<UnitViewModel>()
            };

            context.SelectedUnitIds = SelectedItems != null
                ? new HashSet<int>(SelectedItems.Select(unitViewModel => unitViewModel.UnitId).ToArray())
                : new HashSet<int>();

            var welcomePage = new ScopesWelcomeModel(context);
            var welcomeView = new ScopesWizards.WelcomePageView();
            welcomeView.SetViewModel(welcomePage);

            var unitsPage = new ScopesUnitsModel(context);
            var unitsView = new ScopesWizards.UnitsPageView();
            unitsView.SetViewModel(unitsPage);

            // Sharing uses the ScopeSelection check page with the sharing view; Move builds the
            // same wizard with the ScopeCheckWizard page and the movement view.
            var scopesPage = new ScopeSelection.ScopeCheckPageViewModel(context);
            var scopesView = new ScopesSharingPageView();
            scopesView.SetViewModel(scopesPage);

            var finishPage = new ScopeAssignmentPageBase(context);
            var finishView = new ScopesWizards.FinishPageView();
            finishView.SetViewModel(finishPage);

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>
            {
                new WizardPage(welcomeView, welcomePage, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(unitsView, unitsPage, Resources.UnitsPageViewModel_PageTitle),
                new WizardPage(scopesView, scopesPage, Resources.ScopesPageViewModel_PageTitle),
                new WizardPage(finishView, finishPage, Resources.FinishPageViewModel_PageTitle)
            });

            Wizard.Show(workflow, Resources.UnitsViewModel_ShareCommandTooltip, result =>
            {
                if (result != true)
                {
                    return;
                }

                RefreshData(false, () =>
                {
                    // Scope ids chosen in the wizard, or none if the wizard left no assignment.
                    var curvalue = context.ScopesAssignment?.AssignedScopeIds ?? new int[0];
                    
                    // Built with an empty unassigned list, so MergeScopeIds only adds scopes. A
                    // unit in {1,2} shared to {2,5} ends with {1,2,5}.
                    var objectScopesAssignment = new ObjectScopesAssignment(0, curvalue,new int[0]);

                    if (context.SelectedUnitIds != null)
                    {
                        foreach (var unitViewModel in this.Items)
                        {
                            if (unitViewModel?.Unit == null)
                                continue;
                            if (!context.SelectedUnitIds.Contains(unitViewModel.UnitId))
                                continue;
                            // Rows whose scopes were never loaded are skipped;
                            // FetchUnitScopesAssignment will load them from the server when the
                            // unit is next edited.
                            if (unitViewModel.AssignedScopes == null)
                                continue;

                            unitViewModel.AssignedScopes =
                                this.MergeScopeIds(unitViewModel.AssignedScopes, objectScopesAssignment);
                        }
                    }
                });
            }, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteMove()
        {
            var context = new UnitScopeState(getScopes);
            // The wizard context is seeded with the current scope id as its selected index.
            context.SelectedIndex = this.currentScopeInfo.Id;

            context.Units = Items != null ? Items.Where(unit => unit.Unit != null && unit.Unit.Role >= PositionRole.Owner)
                                        .Select(unit => new UnitViewModel(unit))
                                        .ToList() : new List<UnitViewModel>();
            context.SelectedUnitIds = SelectedItems != null
                ? new HashSet<int>(SelectedItems.Select(unitViewModel => unitViewModel.UnitId).ToArray())
                : new HashSet<int>();

            var welcomePage = new ScopesWelcomeModel(context);
            var welcomeView = new ScopesWizards.WelcomePageView();
            welcomeView.SetViewModel(welcomePage);

            var unitsPage = new ScopesUnitsModel(context);
            var unitsView = new ScopesWizards.UnitsPageView();
            unitsView.SetViewModel(unitsPage);

            var scopesPage = new ScopeCheckWizard.ScopeCheckPageViewModel(context);
            var scopesView = new ScopesMovementPageView();
            scopesView.SetViewModel(scopesPage);

            var finishPage = new ScopeAssignmentPageBase(context);
            var finishView = new ScopesWizards.FinishPageView();
            finishView.SetViewModel(finishPage);

            var workflow = new ScopesWizards.DataWizardWorkflow(new List<WizardPage>
            {
                new WizardPage(welcomeView, welcomePage, Resources.WelcomePageViewModel_PageTitle),
                new WizardPage(unitsView, unitsPage, Resources.UnitsMovePageViewModel_PageTitle),
                new WizardPage(scopesView, scopesPage, Resources.ScopesPageViewModel_PageTitle),
                new WizardPage(finishView, finishPage, Resources.FinishPageViewModel_PageTitle)
            });
                    
            Wizard.Show(workflow, Resources.UnitsViewModel_MoveCommandTooltip, result =>
            {
                if (result != true)
                {
                    return;
                }

                RefreshData(false, () =>
                {
                    var curvalue = context.ScopesAssignment?.AssignedScopeIds ?? new int[0];
                    
                    // Assigned ids only, with nothing unassigned.
                    var audit = new ObjectScopesAssignment(0, curvalue , new int[0]);

                    if (context.SelectedUnitIds != null)
                    {
                        foreach (var unitViewModel in this.Items)
                        {
                            if (unitViewModel?.Unit == null)
                                continue;
                            if (!context.SelectedUnitIds.Contains(unitViewModel.UnitId))
                                continue;

                            // Merging into an empty array replaces the scopes outright. A unit in
                            // {1,2} moved to {5} ends with {5}. Unlike Share, rows with no loaded
                            // scopes are overwritten too.
                            unitViewModel.AssignedScopes = this.MergeScopeIds(new int[0], audit);
                        }
                    }
                });
            }, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteRefresh()
        {
            // Refresh is blocked only while busy; it works without a connection or a scope.
            return !IsBusy;
        }

        #region Refresh

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteRefresh()
        {
            // The user-triggered refresh is the busy-showing path that also reloads from the
            // server.
            RefreshData(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshData(bool shouldShowBusy, Action callback = null)
        {
            // With shouldShowBusy false nothing is reloaded. The callback is posted to the UI
            // thread, and the busy state is then cleared and the commands re-evaluated, whatever
            // busy state the caller set beforehand.
            if (!shouldShowBusy)
            {
                BeginRefreshData(false, () =>
                {
                    callback?.Invoke();
                    BusyState = new ScopeTabBusyState(false);
                    RaiseCommandsCanExecute();
                });
                return;
            }

            // Busy is set before the request starts so every command is disabled while loading.
            BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);
            try
            {
                // ExecuteRefreshDataInThread runs when loading is done, clearing busy and enabling
                // the terminal event handlers.
                BeginRefreshData(true, ExecuteRefreshDataInThread);
            }
            catch (Exception e)
            {
                // Only exceptions thrown while starting the request are caught here. The busy flag
                // is reset so the tab does not stay locked.
                BusyState = new ScopeTabBusyState(false);
                RaiseCommandsCanExecute();
                ExceptionPolicy.Instance.HandleException(e);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FetchUnitScopesAssignment(UnitViewModel unit, Action<int[]> scopesAssignmentCallback)
        {
            // With no callback there is nothing to deliver, so no request is made.
            if (scopesAssignmentCallback == null)
                return;

            if (unit == null)
            {
                scopesAssignmentCallback(new int[0]);
                return;
            }

            var assignedScopes = unit.AssignedScopes;
            // Scopes are cached on the row. A null list means never loaded, while an empty array
            // is a valid loaded result and is returned without a request.
            if (assignedScopes == null)
            {
                UnitsModel.Instance.RequestAssignedScopes(unit.UnitId, response =>
                {
                    var nextAssignedScopes = response?.AssignedScopes ?? new int[0];
                    // The fetched list, or an empty array on a null response, is stored on the row
                    // so later edits skip the request.
                    unit.AssignedScopes = nextAssignedScopes;
                    scopesAssignmentCallback(nextAssignedScopes);
                });
            }
            else
            {
                scopesAssignmentCallback(assignedScopes);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FetchUnitHistory(UnitViewModel unit, Action<IReadOnlyList<UnitHistoryItemDto>> callback)
        {
            if (callback == null)
                return;

            if (unit == null)
            {
                callback(new UnitHistoryItemDto[0]);
                return;
            }

            // History is not cached and is requested on every edit; a null response is turned into
            // an empty list.
            UnitsModel.Instance.RequestUnitsHistory(
                unit.UnitId, history =>
                {
                    var units = history?.UnitHistoryItems ?? new UnitHistoryItemDto[0];
                    callback(units);
                });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int[] MergeScopeIds(int[] previousIds, ObjectScopesAssignment audit)
        {
            // With no assignment the previous ids are returned as they are, which can be null.
            if (audit == null)
            {
                return previousIds;
            }

            var resultIds = previousIds != null
                          ? new HashSet<int>(previousIds)
                          : new HashSet<int>();

            // Removals are applied before additions, so an id in both lists stays. With previous
            // {1,2}, unassigned {2,3} and assigned {3}, the result is {1,3}.
            if (audit.UnassignedScopeIds != null)
            {
                foreach (var id in audit.UnassignedScopeIds)
                {
                    resultIds.Remove(id);
                }
            }

            if (audit.AssignedScopeIds != null)
            {
                foreach (var id in audit.AssignedScopeIds)
                {
                    resultIds.Add(id);
                }
            }

            return resultIds.ToArray();
        }

        /// <summary>
        /// Raised after every refresh pass so the view can re-sort rows that were added, replaced
        /// or edited.
        /// </summary>
        public event EventHandler SortNeeded;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSortNeeded()
        {
            // The delegate is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var sortNeeded = this.SortNeeded;
            if (sortNeeded != null)
                sortNeeded(this, EventArgs.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BeginRefreshData(bool shouldLoad, Action callback = null)
        {
            var scopeInfo = this.currentScopeInfo;
            // A call without loading, or with no current scope, only posts the callback, search
            // notification and sort to the UI thread. With no scope the busy-path callback still
            // runs, so isInitSuccess becomes true.
            if (!shouldLoad || scopeInfo == null)
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    callback?.Invoke();
                    RaisePropertyChanged(nameof(FullTextSearch));
                    this.OnSortNeeded();
                });
                return;
            }

            // Position scopes and ordinary scopes are loaded through different requests, both
            // keyed by the scope id.
            ThreadExtensions.ContinueWithUi(
                scopeInfo.IsPosition
                    ? UnitsModel.Instance.RequestPositionUnits(scopeInfo.Id)
                    : UnitsModel.Instance.RequestScopeUnits(scopeInfo.Id),
                units =>
                {
                    // A null result loads an empty list.
                    var items = units ?? new UnitViewModel[0];
                    this.Items = new ObservableCollection<UnitViewModel>(items);
                    // The selection is cleared because the old row objects are no longer in Items.
                    this.SelectedItems = new UnitViewModel[0];
                    RaisePropertyChanged(nameof(FullTextSearch));
                    this.OnSortNeeded();

                    // The callback runs after Items and the selection are replaced but before the
                    // other tabs are told about the loaded units.
                    callback?.Invoke();

                    // Null rows and rows without a Unit are left out of the notification.
                    var unitsForPage = items.Where(a => a != null).Select(a => a.Unit).Where(a => a != null).ToArray();

                    this.coreContext.NotifyLoadedUnits(unitsForPage);
                });
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteEditMany()
        {
            var currentScopeInfo = this.currentScopeInfo;
            // Mass edit needs a non-position scope and at least one unit where the user is
            // Administrator or above, a stricter role than Share and Move require.
            return !IsBusy && IsConnected && Items != null && Items.Count > 0 && currentScopeInfo != null
                && !currentScopeInfo.IsPosition && Items.Any(unit => unit.Unit != null && unit.Unit.Role >= PositionRole.Administrator);
        }

        /// <summary>
        /// Set once from the session in the constructor; the setter raises no property change.
        /// </summary>
        public bool IsUserAdmin
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isUserAdmin; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { isUserAdmin = value; }
        }

        /// <summary>
        /// Read-only view of the value fixed in the constructor.
        /// </summary>
        public bool IsRecalculationVisible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isRecalculationVisible; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteEdit()
        {
            // Editing needs exactly one selected row that has a Unit.
            var curItem = this.GetSingleSelectedItem();
            if (curItem?.Unit == null)
            {
                return;
            }

            var currentScopeInfo = this.currentScopeInfo;
            // The company id is passed as a non-null value into the dialog, so a scope without one
            // cannot be edited here.
            if (currentScopeInfo == null || currentScopeInfo.CompanyId == null)
            {
                return;
            }

            // Busy stays on across both fetches so no other command can run while the dialog data
            // loads.
            BusyState = new ScopeTabBusyState(true, Resources.DriversModule_DriversBusyIndicatorLoading);

            // Scopes are fetched first, then history, and the dialog opens only after both
            // callbacks have run.
            FetchUnitScopesAssignment(
                curItem,
                assignedScopeIds =>
                {
                    FetchUnitHistory(
                        curItem,
                        unitHistoryItems =>
                        {
                            // Busy is cleared before the dialog opens, so cancelling the dialog
                            // leaves nothing to reset.
                            BusyState = new ScopeTabBusyState(false);
                            var editViewModel =
                                new EditUnitViewModel(
                                    getScopes,
                                    assignedScopeIds,
                                    curItem.Unit,
                                    this.getUnitTypes(),
                                    unitHistoryItems,
                                    availableTimeZones,
                                    currentScopeInfo.Id,
                                    currentScopeInfo.CompanyId.Value,
                                    currentScopeInfo,
                                    currentScopeInfo.RoleId,
                                    this.IsUserAdmin,
                                    false);

                            var editView = new EditUnitView {Model = editViewModel};
                            DialogHelper.ShowWindow(editView, editViewModel, dialogResult =>
                            {
                                // Only an OK result with a non-null unit is applied.
                                if (dialogResult != true)
                                    return;
                                var unit = editViewModel.GetUnit();
                                if (unit == null)
                                    return;

                                var scopeAssignment = editViewModel.GetObjectScopesAssignment();

                                // Busy is shown as saving; the RefreshData(false) wrapper clears
                                // it after the callback.
                                this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);
                                this.RefreshData(false, () =>
                                {
                                    // The existing row is updated in place, not replaced, so
                                    // RaiseAllPropertiesChanged is what makes bound views redraw
                                    // it.
                                    curItem.Unit = unit;
                                    curItem.AssignedScopes = this.MergeScopeIds(curItem.AssignedScopes, scopeAssignment);
                                    curItem.RaiseAllPropertiesChanged();
                                    this.coreContext.NotifyChangedUnits(new []{unit});
                                    // Other tabs are told about the unit, and also about its
                                    // terminal when it has one, so terminal lists stay in step.
                                    if(unit.Terminal!=null)
                                    {
                                        this.coreContext.NotifyChangedTerminals(new TerminalDto[]{unit.Terminal });
                                    }
                                });
                            });
                        });
                });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteEdit()
        {
            var currentScopeInfo = this.currentScopeInfo;
            var selectedItem = GetSingleSelectedItem();
            // Editing needs exactly one selected unit with Administrator role or higher in a
            // non-position scope.
            return !IsBusy && IsConnected && selectedItem?.Unit != null && currentScopeInfo != null
                && !currentScopeInfo.IsPosition && selectedItem.Unit.Role >= PositionRole.Administrator;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteDelete()
        {
            // Nothing happens with an empty selection. Deletion itself waits for the confirmation
            // answer in OnDeleteConfirmed.
            var selectedItems = SelectedItems;
            if (selectedItems == null || selectedItems.Length == 0)
                return;

            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText, OnDeleteConfirmed,
                                MessageButtons.OKCancel, Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteDelete()
        {
            var currentScopeInfo = this.currentScopeInfo;
            var selectedItems = SelectedItems;
            // Deleting is never offered in a position scope or with nothing selected.
            if (selectedItems == null || selectedItems.Length == 0 || currentScopeInfo == null || currentScopeInfo.IsPosition)
            {
                return false;
            }

            // Every selected row must have a Unit where the user is Owner or higher; a single
            // lower-role row disables the whole delete.
            return selectedItems.All(item => !IsBusy && IsConnected && item?.Unit != null
                                             && item.Unit.Role >= PositionRole.Owner);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrepareUnpluggedUnits(int scopeId, Action<UnitDto[]> callback)
        {
            // A null callback returns without making any request.
            if (callback == null)
            {
                return;
            }

            // The cache is not keyed by scopeId. Once filled, any later call returns the same
            // array whatever scopeId it passes.
            var unpluggedUnits = this.unpluggedUnits;
            if (unpluggedUnits == null)
            {
                UnitsModel.Instance.RequestUnpluggedUnits(scopeId, response =>
                {
                    var units = response?.Units ?? new UnitDto[0];
                    // A null response is cached as an empty array, so it is not requested again.
                    this.unpluggedUnits = units;
                    callback(units);
                });
            }
            else
            {
                callback(unpluggedUnits);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteAdd()
        {
            try
            {
                // Adding needs a current scope that has a company id, since the new DTO is created
                // in that company.
                var currentScopeInfo = this.currentScopeInfo;
                if (currentScopeInfo == null || !currentScopeInfo.CompanyId.HasValue)
                {
                    return;
                }

                // The new unit starts with the AccessAndCommands role and the scope's company.
                var unitDto = new UnitDto
                {
                    Role = PositionRole.AccessAndCommands,
                    CompanyId = currentScopeInfo.CompanyId.Value,
                };

                // Compared with the edit path, it passes no scopes, no history and true as the
                // last argument.
                var viewModel = new EditUnitViewModel(
                    getScopes,
                    new int[0],
                    unitDto,
                    this.getUnitTypes(),
                    new UnitHistoryItemDto[0],
                    availableTimeZones,
                    currentScopeInfo.Id,
                    currentScopeInfo.CompanyId.Value,
                    currentScopeInfo,
                    currentScopeInfo.RoleId,
                    this.IsUserAdmin,
                    true);

                var view = new EditUnitView {Model = viewModel};

                DialogHelper.ShowWindow(view, viewModel, dialogResult =>
                {
                    if (dialogResult != true)
                        return;

                    var scopeAssignment = viewModel.GetObjectScopesAssignment();

                    var newUnit = viewModel.GetUnit();
                    // Busy is shown as saving; the RefreshData(false) wrapper clears it after the
                    // callback.
                    BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);

                    // The new row is added to the existing collection and selected, with scopes
                    // built from an empty set plus the dialog's assignment.
                    RefreshData(false, () =>
                    {
                        var newItem = new UnitViewModel(newUnit)
                        {
                            AssignedScopes = this.MergeScopeIds(new int[0], scopeAssignment)
                        };

                        Items.Add(newItem);
                        SelectedItems = new [] {newItem};

                        this.coreContext.NotifyCreatedUnits(new []{newUnit});
                    });
                });
            }
            catch (Exception e)
            {
                // Only exceptions thrown while building or opening the dialog are caught here;
                // busy is reset so the tab is not left locked.
                BusyState = new ScopeTabBusyState(false);
                RaiseCommandsCanExecute();
                ExceptionPolicy.Instance.HandleException(e);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanExecuteAdd()
        {
            var currentScopeInfo = this.currentScopeInfo;
            if (IsConnected && !IsBusy && currentScopeInfo != null && !currentScopeInfo.IsPosition)
            {
                // Adding needs the user's role on the scope to be Administrator or higher; a null
                // RoleId refuses.
                return currentScopeInfo.RoleId != null && currentScopeInfo.RoleId >= (int)PositionRole.Administrator;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseCommandsCanExecute()
        {
            // Every command is listed here; a command added later must be added too or its enabled
            // state will not follow busy, connection or selection changes.
            AddCommand.RaiseCanExecuteChanged();

            EditCommand.RaiseCanExecuteChanged();
            ShowNotesCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
            ShareCommand.RaiseCanExecuteChanged();
            MoveCommand.RaiseCanExecuteChanged();
            EditManyCommand.RaiseCanExecuteChanged();
            ExportTerminalsToXlsCommand.RaiseCanExecuteChanged();
            RecalculateCommand.RaiseCanExecuteChanged();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IScopeTabViewModel.SetCurrentScope(IScopeInfo scopeInfo)
        {
            // Only stores the scope. Items and the command states stay as they are until a refresh
            // or some other change re-evaluates them.
            this.currentScopeInfo = scopeInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IScopeTabViewModel.Refresh()
        {
            // Calls made while a refresh or save is running are ignored rather than queued.
            if (!CanExecuteRefresh())
                return;

            RefreshData(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IScopeTabUsesConnection.OnConnectionChanged(bool isConnected)
        {
            // Goes through the IsConnected setter so the commands are re-evaluated.
            IsConnected = isConnected;
        }

        string IScopeTabSupportsSearch.SearchPlaceholderText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Resources.UnitTabViewModel_SearchPlaceholderText; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IScopeTabSupportsSearch.SetFullTextSearch(string text)
        {
            // Goes through the FullTextSearch setter so the view's search binding is raised.
            FullTextSearch = text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteRefreshDataInThread()
        {
            // Runs as the completion callback of the busy refresh through BeginRefreshData's
            // UI-thread continuation. It clears busy, then enables the terminal event handlers
            // from then on.
            BusyState = new ScopeTabBusyState(false);
            RaiseCommandsCanExecute();
            isInitSuccess = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDeleteConfirmed(bool? result)
        {
            // Cancel or a closed dialog deletes nothing.
            if (result != true)
                return;

            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);

            // The ids, rows and DTOs are captured now, so the later removal and notification use
            // the rows confirmed here even if the selection changes meanwhile.
            var unitsIds = new int[this.SelectedItems.Length];

            var deleteUnits = new List<UnitViewModel>(this.SelectedItems.Length);
            var deleteDtos = new List<UnitDto>(this.SelectedItems.Length);

            for (var i = 0; i < this.SelectedItems.Length; i++)
            {
                unitsIds[i] = this.SelectedItems[i].UnitId;
                deleteUnits.Add(this.SelectedItems[i]);
                deleteDtos.Add(this.SelectedItems[i].Unit);
            }

            // The RefreshData(false) wrapper clears busy whatever the outcome; only a true success
            // removes rows and notifies other tabs.
            UnitsModel.Instance.RequestDeleteUnits(
                unitsIds,
                isSuccess => this.RefreshData(
                    false,
                    () =>
                    {
                        if (isSuccess != true)
                            return;

                        foreach (var unit in deleteUnits)
                        {
                            // Rows are removed by reference from the current collection; a row
                            // already replaced by a reload or a terminal event is not found and
                            // stays.
                            this.Items.Remove(unit);
                        }

                        this.coreContext.NotifyDeletedUnits(deleteDtos);
                    }));
        }
    }
}
