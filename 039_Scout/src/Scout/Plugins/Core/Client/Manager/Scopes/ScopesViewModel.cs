/*
 * Drives the management panel's tree of companies, departments, dictionaries and positions. It
 * loads scopes and positions from the server, builds the tree with ScopesHelper, fills in unit
 * counts, and exposes commands to add, edit and delete nodes, refresh, export billing to an Excel
 * file, and search by name. Most writes follow one path: set BusyState, send a request through
 * ScopesModel, save custom data through CustomDataModel, then call Reload(false), whose callback
 * patches the local tree, Scopes and Positions and clears the busy state. LoadScopes replaces
 * _flatCompaniesList and Items together, and the lookup, permission and search helpers all read
 * them. Unit counts are also adjusted in place when the injected CoreScopeContext reports loaded,
 * created or deleted units.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PositionEditing;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Billings;
using Scout.Plugins.Core.Client.Billings;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Manager.Geofences;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    /// <summary>
    ///     ViewModel панели управления объектами
    /// </summary>
    public class ScopesViewModel : ViewModelBase
    {
        #region Consts
        /// <summary>
        ///     Наборы типов групп которые можно добавить группе
        /// </summary>
        private static readonly Dictionary<ScopeType, ScopeType[]> ValidAddTypes =
            new Dictionary<ScopeType, ScopeType[]> { { ScopeType.Company, new [] { ScopeType.Department } }, { ScopeType.Department, new ScopeType[0] }, { ScopeType.Dictionary, new ScopeType[0] } 
            };

        /// <summary>
        ///     Скоупы обрабатываемые в диалоге добавления скоупа
        /// </summary>
        private static readonly ScopeType[] AddableScopes = new[] { ScopeType.Company, ScopeType.Department, ScopeType.Dictionary };

        /// <summary>Кнопка показа филтра скопов по юнитам</summary>
        private static readonly ImageSource VisibilityCollapsed;
        /// <summary>Кнопка показа филтра скопов по юнитам</summary>
        private static readonly ImageSource VisibilityExpanded;
        #endregion

        #region Support Fields
        /// <summary>
        /// Callback supplied by the owner. NotifySelectedCompanyChanged forwards the selected item
        /// to it when the selection changes while the tree is populated, after every Reload(false)
        /// and in OnScopesLoaded. A null callback is allowed; notification is then skipped.
        /// </summary>
        private readonly Action<CompanyItemViewModel> _onScopeChanged;
        /// <summary>
        /// Every node of the last built tree, scopes and positions alike, in the flat form returned
        /// by BuildCompaniesTree. FindScopeById, FindPositionById, GetParentScope and
        /// LoadUnitsCount search it. It stays null until the first load that reaches
        /// BuildCompaniesTree with a non-null result.
        /// </summary>
        private List<CompanyItemViewModel> _flatCompaniesList;

        /// <summary>
        /// Backing array for Scopes. It is always replaced with a new array and never edited in
        /// place, so each assignment goes through the setter and recomputes
        /// IsGetBillingInfoVisible.
        /// </summary>
        private ScopeDto[] _scopes;
        /// <summary>
        /// Backing array for Positions. Like Scopes it is replaced as a whole after adds, edits and
        /// deletes. The property raises no change notification.
        /// </summary>
        private PositionDto[] _positions;
        /// <summary>
        /// Starts as not busy but already carries the loading title, so BusyTitle has text before
        /// the first load.
        /// </summary>
        private ScopeTabBusyState _busyState = new ScopeTabBusyState(false, Resources.ScopesView_BusyIndicatorLoading);
        /// <summary>
        /// True while no scope load is in flight. LoadScopes clears it before requesting data,
        /// LoadUnitsCount clears it again, and OnScopesLoaded, or a null units-count response, sets
        /// it back. While it is false, SelectedItem changes are stored without raising property
        /// changes or the owner callback, and a second LoadScopes(true) skips its fetch.
        /// </summary>
        private bool _isPopulated = true;
        /// <summary>
        /// Backing delegate for the BusyChanged event, invoked from the BusyState setter through
        /// OnBusyChanged.
        /// </summary>
        private EventHandler<ScopeTabBusyState> _busyChanged;   
        
        /// <summary>
        /// Set only through IsConnected. CanEdit, CanDelete and CanBilling read this flag, while
        /// CanAdd, CanAddPosition, Edit and Delete read ScoutServerConnection.Instance.IsConnected
        /// instead.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Backing field for SelectedItem. AddScope reads it directly for CompanyId, which skips
        /// the property getter but gives the same value.
        /// </summary>
        private CompanyItemViewModel _selectedItem;
        /// <summary>
        /// Root nodes of the tree. LoadScopes replaces it as a whole, and add, edit and delete
        /// callbacks insert into or remove from it directly.
        /// </summary>
        private ObservableCollection<CompanyItemViewModel> _items;
        /// <summary>
        /// Backing field for IsGetBillingInfoVisible. Only the Scopes setter computes it.
        /// </summary>
        private bool _isGetBillingInfoVisible;

        /// <summary>
        /// The command fields are filled once in the constructor and never replaced. UpdateCommands
        /// dereferences all of them.
        /// </summary>
        private DelegateCommand _addCompanyCommand;
        private DelegateCommand _addDepartmentCommand;
        private DelegateCommand _addDictionaryCommand;
        private DelegateCommand _addPositionCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _refreshCommand;
        private DelegateCommand _billingCommand;
        private DelegateCommand _findNextCommand;

        /// <summary>
        /// Filter mode starts as true in the constructor. It is switched off after a scope or
        /// position is added, and when the loaded position unit counts add up to zero.
        /// </summary>
        private bool _isFilterMode;
        /// <summary>
        /// Subscribers of FindSearchingItem, raised after a search selects a match.
        /// </summary>
        private Action<CompanyItemViewModel> _findSearchingItem;
        /// <summary>
        /// Guards LoadUnitsCount against starting a second counts request while one is still
        /// pending.
        /// </summary>
        private bool _isUnitsCountLoading;
        /// <summary>
        /// Subscribers of ResetFilter, raised by OnScopesLoaded after a full load.
        /// </summary>
        private Action _resetFilter;  
        /// <summary>
        /// Text bound to the search box. Setting it does not search; FindNextCommand reads it.
        /// </summary>
        private string _searchText;
        /// <summary>
        /// Text of the previous FindNext. When the new text is the same, the search continues after
        /// the current selection; when it differs, the search restarts from the first root.
        /// </summary>
        private string _lastSearchText;
        #endregion

        #region Public Properties
        /// <summary>Группы, доступные пользователю</summary>
        public ScopeDto[] Scopes
        {
            // Holds the flat list of scope DTOs from the last load, plus any local patches from
            // add, edit and delete.
            get { return _scopes; }
            set
            {
                _scopes = value;
                // Billing is offered when any scope carries a role of Administrator or higher. For
                // example, scopes with roles below Administrator only give false, and a null array
                // also gives false.
                IsGetBillingInfoVisible = _scopes != null && _scopes.Any( scope => scope.Role >= PositionRole.Administrator );
            }
        }

        /// <summary>
        /// All positions from the last load, plus local patches. ApplyScopesAssignment does not use
        /// it; the add, edit and delete callbacks rebuild it.
        /// </summary>
        public PositionDto[] Positions
        {
            get { return _positions; }
            set { _positions = value; }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Subscribes to the context's unit and position notifications, creates every command, and
        /// hooks connection changes. The commands must exist before the closing UpdateCommands
        /// call, which calls RaiseCanExecuteChanged on each of them.
        /// </summary>
        public ScopesViewModel(CoreScopeContext coreContext, Action<CompanyItemViewModel> onScopeChanged)
        {
            coreContext.LoadedUnits += RefreshWhenLoaded;
            coreContext.CreatedUnits += RefreshWhenAdd;
            coreContext.DeletedUnits += RefreshWhenDeleted;
            coreContext.CreatedTerminalUnits += RefreshTerminalUnits;
            coreContext.CreatedCreatedPositions += RefreshCreatedPositions;
            this._onScopeChanged = onScopeChanged;
            this.AddCompanyCommand = new DelegateCommand(AddCompany, CanAddCompany);
            this.AddDepartmentCommand = new DelegateCommand(AddDepartment, CanAddDepartment);
            this.AddDictionaryCommand = new DelegateCommand(AddDictionary, CanAddDictionary);
            this.AddPositionCommand = new DelegateCommand( AddPosition, CanAddPosition );
            this.DeleteCommand = new DelegateCommand(Delete, CanDelete);
            this.EditCommand = new DelegateCommand(Edit, CanEdit);
            this.RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            this.BillingCommand = new DelegateCommand(Billing, CanBilling);
            // Searching is always allowed. FindNext itself does nothing when there are no Items or
            // the text is empty.
            this.FindNextCommand = new DelegateCommand(FindNext, () => true);

            ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;

            // Starting in filter mode selects the collapsed button image and the matching tooltip.
            this.IsFilterMode = true;
            this.UpdateCommands();
        }

        /// <summary>
        /// Adds the number of reported units to the selected node and to every ancestor, reached
        /// through Parent. A missing count is treated as 0. For example, a department showing 3
        /// under a company showing 10 becomes 5 and 12 when 2 units arrive.
        /// </summary>
        private void RefreshTerminalUnits(IReadOnlyList<UnitDto> units)
        {
            var selectedCompany = this.SelectedItem;

            // Without a selection there is no node to credit, so the event is ignored.
            if (selectedCompany == null)
                return;

            if (units == null)
                return;

            // Walks from the selection up to the root, whose Parent is null.
            for (var item = selectedCompany; item != null; item = item.Parent)
            {   // поднимаемся вверх по дереву и обновляем количество юнитов у предков
                var unitCount = item.UnitsCount ?? 0;
                item.UnitsCount = unitCount + units.Count;
            }
        }

        /// <summary>
        /// Subtracts the number of deleted units from the selected node and each ancestor, clamping
        /// at zero. For example, a node showing 1 with 3 deletions ends at 0, not -2.
        /// </summary>
        private void RefreshWhenDeleted(IReadOnlyList<UnitDto> deletedUnits)
        {
            var selectedCompany = this.SelectedItem;

            if (selectedCompany == null)
                return;

            if (deletedUnits == null)
                return;

            for (var item = selectedCompany; item != null; item = item.Parent)
            {   // поднимаемся вверх по дереву и обновляем количество юнитов у предков
                var unitCount = item.UnitsCount ?? 0;
                // Math.Max keeps counts non-negative when local counts lag behind the server.
                item.UnitsCount = Math.Max(unitCount - deletedUnits.Count, 0);
            }
        }

        /// <summary>
        /// Same upward walk as for terminal units: each node from the selection to the root gains
        /// NewUnits.Count, and a null count starts from 0.
        /// </summary>
        private void RefreshWhenAdd(IReadOnlyList<UnitDto> NewUnits)
        {
            var selectedCompany = this.SelectedItem;

            if (selectedCompany == null)
                return;

            if (NewUnits == null)
                return;

            for (var item = selectedCompany; item != null; item = item.Parent)
            {   // поднимаемся вверх по дереву и обновляем количество юнитов у предков
                var unitCount = item.UnitsCount ?? 0;
                item.UnitsCount = unitCount + NewUnits.Count;
            }
        }
		
        /// <summary>
        /// Sets the selected node's count to the number of units just loaded for it. Unlike the add
        /// and delete handlers, it does not touch ancestors.
        /// </summary>
        private void RefreshWhenLoaded(IReadOnlyList<UnitDto> loadedUnits)
        {
            var selectedCompany = this.SelectedItem;

            if (selectedCompany == null)
                return;

            if (loadedUnits == null)
                return;

            // Replaces rather than adds, so a list of 4 loaded units always shows 4 on that node,
            // whatever it showed before.
            selectedCompany.UnitsCount = loadedUnits.Count;
            
        }
        #endregion
        /// <summary>
        /// A new position changes the tree structure, so the handler does a full busy reload
        /// instead of patching counts. Any non-null list, even an empty one, triggers it.
        /// </summary>
        private void RefreshCreatedPositions(IReadOnlyList<PositionDto> createdUnits)
        {
            if (createdUnits == null)
                return;

            Refresh();//обновляем всё
        }
        #region Methods

        /// <summary>
        /// Connection changes end any busy state, whatever the new state is, and re-evaluate
        /// commands, because CanAdd and CanAddPosition read the connection singleton.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            BusyState = new ScopeTabBusyState(false);
            this.UpdateCommands();
        }
        /// <summary>
        /// Read-through of the current busy state's title. The BusyState setter raises a change for
        /// it each time.
        /// </summary>
        public string BusyTitle
        {
            get { return this.BusyState.BusyTitle; }
        }

        /// <summary>
        /// Возвращает true если модуль "Объекты управления" занят выполнением какой-либо операции.
        /// </summary>
        public override bool IsBusy
        {
            // Mirrors the current busy state. CanAdd, CanAddPosition and CanRefresh block their
            // commands while it is true.
            get { return this.BusyState.IsBusy; }
        }

        /// <summary>
        /// Возвращает или задает состояние занятости вью модели
        /// </summary>
        public ScopeTabBusyState BusyState
        {
            // Every change of busy state goes through this property so that the view and
            // BusyChanged subscribers stay in step.
            get { return _busyState; }
            private set
            {
                // No equality check: each assignment raises all three notifications and the event,
                // even when the value repeats. Commands are not refreshed here; callers call
                // UpdateCommands themselves, for example in Reload's completion.
                _busyState = value;

                // Обновляем состояние занятости в ленте новостей
                this.RaisePropertyChanged(() => IsBusy);
                this.RaisePropertyChanged(() => BusyState);
                this.RaisePropertyChanged(() => this.BusyTitle);

                this.OnBusyChanged(value);
            }
        }

        /// <summary>
        /// Copies the delegate to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null reference.
        /// </summary>
        private void OnBusyChanged(ScopeTabBusyState state)
        {
            var handler = this._busyChanged;
            if (handler != null)
            {
                handler(this, state);
            }
        }

        /// <summary>
        /// Explicit accessors over _busyChanged, which OnBusyChanged invokes.
        /// </summary>
        public event EventHandler<ScopeTabBusyState> BusyChanged
        {
            add { this._busyChanged += value; }
            remove { this._busyChanged -= value; }
        }

        /// <summary>
        /// Возвращает или задает состояние подключения клиента к серверу
        /// </summary>
        public bool IsConnected
        {
            // Set from outside. It gates editing, deleting and billing, so each change
            // re-evaluates the commands.
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                this.RaisePropertyChanged(() => IsConnected);
                UpdateCommands();
            }
        }

        /// <summary>
        ///     Элемент панели управления выбранный в данный момент
        /// </summary>
        public CompanyItemViewModel SelectedItem
        {
            // The currently selected tree node. The add, edit and delete handlers read it when
            // their dialogs close, not when they open.
            get { return _selectedItem; }
            set
            {
                // Assigning the same reference does nothing, so no property change and no owner
                // callback repeat.
                if(_selectedItem == value)
                    return;

                _selectedItem = value;

                // During a load (_isPopulated false) the value is stored silently. OnScopesLoaded
                // or Reload's completion later reports the final selection through
                // NotifySelectedCompanyChanged.
                if (_isPopulated)
                {
                    this.RaisePropertyChanged(() => SelectedItem);
                    this.RaisePropertyChanged(() => BillingCommandToolTip);
                    this.NotifySelectedCompanyChanged(value);
                }

                // Runs even while populating, because almost every can-execute check depends on
                // the selection.
                UpdateCommands();
            }
        }

        /// <summary>
        ///     Список элементов верхнего уровня панели управления
        /// </summary>
        public ObservableCollection<CompanyItemViewModel> Items
        {
            // Root collection bound to the tree view. Assigning it re-evaluates commands, since
            // CanEdit, CanDelete and CanBilling require a non-null Items.
            get { return _items; }
            private set
            {
                _items = value;
                this.RaisePropertyChanged(() => Items);
                UpdateCommands();
            }
        }

        /// <summary>
        /// Получение биллинговой информации
        /// </summary>
        public bool IsGetBillingInfoVisible
        {
            // Bound visibility of the billing action. The Scopes setter recomputes it from the
            // roles on the scopes.
            get { return _isGetBillingInfoVisible; }
            set
            {
                _isGetBillingInfoVisible = value;
                RaisePropertyChanged(() => IsGetBillingInfoVisible);
            }
        }

        /// <summary>
        /// Each change also refreshes the button image and tooltip, which are derived from this
        /// flag.
        /// </summary>
        public bool IsFilterMode
        {
            get { return _isFilterMode; }
            set
            {
                _isFilterMode = value;
                this.RaisePropertyChanged(() => IsFilterMode);
                this.RaisePropertyChanged(() => VisibilityButtonImage);
                this.RaisePropertyChanged(() => FilterButtonToolTip);
            }
        }

        /// <summary>
        /// Collapsed image while filter mode is on, expanded image otherwise. Both images are
        /// loaded once in the static constructor.
        /// </summary>
        public ImageSource VisibilityButtonImage
        {
            get { return _isFilterMode ? VisibilityCollapsed : VisibilityExpanded; }
        }

        /// <summary>
        /// Tooltip that matches the current filter button state.
        /// </summary>
        public string FilterButtonToolTip
        {
            get { return _isFilterMode ? Resources.ScopesFilterMainWindow_ShowCompaniesTooltip : Resources.ScopesFilterMainWindow_HideCompaniesTooltip; }
        }

        /// <summary>
        /// Only stores and notifies. OnScopesLoaded raises its change again after a load.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        /// <summary>
        /// Falls back to the generic tooltip when nothing is selected, when the selected Id is 1,
        /// or when the selection is not a Company. Otherwise it builds the company text from a
        /// resource, the name in quotes, and a string-table entry. SelectedItem's setter raises its
        /// change while the tree is populated.
        /// </summary>
        public string BillingCommandToolTip
        {
            get
            {
                if (this.SelectedItem == null ||
                    this.SelectedItem.Id == 1 ||
                    this.SelectedItem.ScopeType != ScopeType.Company)
                    return Resources.ScopesView_BillingCommandTooltip;
                 
                return Resources.ScopesView_BillingCommandTooltipForCompany + "\"" + SelectedItem.Name + StringTable.StringLookup.GetResourceString(28854);
            }
        }
        #endregion

        #region Команды
        /// <summary>
        ///     Команда добавления элемента верхнего уровня иерархии
        /// </summary>
        public DelegateCommand AddCompanyCommand
        {
            // Enabled through CanAddCompany, which always goes through the ValidAddTypes table.
            get { return _addCompanyCommand; }
            private set { _addCompanyCommand = value; }
        }

        /// <summary>
        ///     Команда добавления подгруппы к группе верхнего уровня
        /// </summary>
        public DelegateCommand AddDepartmentCommand
        {
            // Under the current ValidAddTypes table this is the only add command that can be
            // enabled: CanAdd(Department) is true only when a Company is selected.
            get { return _addDepartmentCommand; }
            private set { _addDepartmentCommand = value; }
        }

        /// <summary>
        ///     Команда добавления справочника к группе
        /// </summary>
        public DelegateCommand AddDictionaryCommand
        {
            // Enabled through CanAddDictionary. With the current ValidAddTypes table, no scope
            // type lists Dictionary as addable.
            get { return _addDictionaryCommand; }
            private set { _addDictionaryCommand = value; }
        }

        /// <summary>
        ///     Команда добавления позиции к группе верхнего уровня
        /// </summary>
        public DelegateCommand AddPositionCommand
        {
            // Enabled when CanHaveChildren holds for the selection, which with the current table
            // means a Company node.
            get { return _addPositionCommand; }
            private set { _addPositionCommand = value; }
        }

        /// <summary>
        ///     Команда удаления выбранной группы
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            // Runs Delete, which asks for confirmation first; the actual removal is in
            // OnDeleteConfirmed.
            get { return _deleteCommand; }
            private set { _deleteCommand = value; }
        }

        /// <summary>
        ///     Команда редактирования имени и описания группы
        /// </summary>
        public DelegateCommand EditCommand
        {
            // Runs Edit, which dispatches to EditPosition or EditScope depending on the selected
            // node.
            get { return _editCommand; }
            private set { _editCommand = value; }
        }

        /// <summary>
        ///     Команда обновления списка объектов
        /// </summary>
        public DelegateCommand RefreshCommand
        {
            // Runs Refresh, a full busy reload from the server. It is disabled while busy.
            get { return _refreshCommand; }
            private set { _refreshCommand = value; }
        }

        /// <summary>
        ///     Получение биллинга
        /// </summary>
        public DelegateCommand BillingCommand
        {
            // Disabled by _getBilling between the request and OnBillingInfoReceived's finally
            // block.
            get { return _billingCommand; }
            private set { _billingCommand = value; }
        }

        /// <summary>
        /// Runs FindNext with the current SearchText. Its can-execute delegate always returns true.
        /// </summary>
        public DelegateCommand FindNextCommand
        {
            get { return _findNextCommand; }
            private set { _findNextCommand = value; }
        }

        /// <summary>
        /// Найти следующий с тем же именем
        /// </summary>
        public event Action<CompanyItemViewModel> FindSearchingItem
        {
            // Raised through OnFindSearchingItem with the node that FindNextItem has just
            // selected.
            add { _findSearchingItem += value; }
            remove { _findSearchingItem -= value; }
        }

        #endregion
        /// <summary>
        /// Public entry for notifying the owner. It is called by the SelectedItem setter,
        /// Reload(false) completion and OnScopesLoaded; it passes null through when nothing is
        /// selected.
        /// </summary>
        public void NotifySelectedCompanyChanged(CompanyItemViewModel company)
        {
            if (_onScopeChanged != null)
                _onScopeChanged(company);
        }

        /// <summary>
        /// Copies the delegate to a local before invoking it, for the same reason as OnBusyChanged.
        /// </summary>
        public void OnFindSearchingItem(CompanyItemViewModel item)
        {
            var handler = _findSearchingItem;
            if (handler != null)
            {
                handler(item);
            }
        }

        #region Command handlers
        /// <summary>
        /// Opens the position dialog for a new position under the selected scope, offering all
        /// known Scopes for assignment and no scopes pre-assigned. On OK it sets busy and sends the
        /// create request; SaveCustomDataDefined does the rest once the id comes back. The busy
        /// state stays on until Reload(false) inside that chain clears it.
        /// </summary>
        private void AddPosition() 
        {
            // Проверяем, выбрана ли группа, в которую добавляем позицию - может не быть, если был переобновлен список скопов                                       
            if (SelectedItem == null)
            {
                return;
            }

            // When the selected node has no Scope, the dialog gets the default role and scope id 0
            // instead of dereferencing null.
            var editPositionViewModel = new PositionEditViewModel(SelectedItem.Scope == null ? default(PositionRole) : SelectedItem.Scope.Role,
                                                                  SelectedItem.Scope == null ? 0 : SelectedItem.Scope.ScopeId,
                                                                  this.Scopes, new ScopeDto[0], null);
            var editPositionView = new EditPositionView { Model = editPositionViewModel };
            // The callback runs when the dialog closes; dialogResult is nullable, and anything but
            // true, including null, counts as cancel.
            DialogHelper.ShowWindow(editPositionView, editPositionViewModel, dialogResult =>
            {
                // null - отмена
                if(dialogResult != true)
                    return;
                try
                {
                    BusyState = new ScopeTabBusyState(true);

                    // The owner is whatever is selected when the dialog closes. The new id is
                    // filled in later from the server response.
                    var newPosition = new PositionDto
                        {
                            Name = editPositionViewModel.Name,
                            Description = editPositionViewModel.Description,
                            OwnerId = SelectedItem.Id,
                        };

                    // The response carries the new position id, or an empty or zero id on failure;
                    // SaveCustomDataDefined checks both cases.
                    ScopesModel.Instance.RequestCreatePosition(newPosition, positionId=>
                    {
                        SaveCustomDataDefined(editPositionViewModel, newPosition, positionId);
                    });
                }
                catch(Exception ex)
                {
                    // Exceptions thrown while building or sending the request clear busy here.
                    // Failures reported inside the response are handled downstream by
                    // Reload(false).
                    BusyState = new ScopeTabBusyState(false);
                    ExceptionPolicy.Instance.HandleException(ex);
                }
            });
			
        }
                    
        /// <summary>
        /// Second stage of AddPosition. With a valid new id it assigns the dialog's scope roles,
        /// saves the position's custom data, then runs Reload(false), whose callback inserts a new
        /// node under the current selection (or at the root), appends the DTO to Positions and
        /// turns filter mode off. With no id, or an id of 0, it only reloads, which clears busy
        /// without touching the tree.
        /// </summary>
        private void SaveCustomDataDefined(PositionEditViewModel editPositionViewModel, PositionDto newPosition, ObjectIdResponse positionId)
        {
            //positionId - Id новой позиции
            //editPositionViewModel - есть данные для записи доп полей и скопов позиции
            if (newPosition == null || positionId == null || positionId.Id == null || positionId.Id == 0)
            {
                Reload(false);
                return;
            }
            // Storing the server id on the DTO gives the new node and the Positions entry the real
            // PositionId.
            newPosition.PositionId = positionId.Id.Value;

            // The dialog's assignment is read once and used twice: for the server request and for
            // computing the new node's AssignedScopes locally.
            var scopesAssigment = editPositionViewModel.GetScopesAssignment();
            ScopesModel.Instance.RequestAssignPositionScopes(
                    new PositionScopesAssignment
                    {
                        PositionId = positionId.Id.Value,
                        ScopeRoleAssignments = scopesAssigment.ScopeRoleAssignments,
                        UnassignedScopeIds = scopesAssigment.UnassignedScopeIds
                    },
                    isDone =>
                    {
                        // Copies of the dialog's custom data, stamped with the new position id. A
                        // null result is turned into an empty save by SaveCustomData.
                        var newCustomDatas = GetPositionCustomData(editPositionViewModel, positionId.Id.Value);

                        //сохраняем доп поля в базе, блокировку снимаем только после сохранения
                        SaveCustomData(newCustomDatas, positionId.Id.Value).ContinueWithUi(() =>
                            Reload(false, () =>
                            {
                                // Reload(false) does not query the server: LoadScopes only posts
                                // the callback to the UI thread. That is why the new node is built
                                // and inserted by hand here.
                                var newItem = new CompanyItemViewModel(newPosition)
                                {
                                    AssignedScopes = ApplyScopesAssignment(new ScopeDto[0], scopesAssigment)
                                };
                                var selectedItem = SelectedItem;
                                if (selectedItem != null)
                                {
                                    selectedItem.Children.Add(newItem);
                                    newItem.Parent = selectedItem;
                                }
                                else
                                {
                                    Items.Add(newItem);
                                }
                                // Positions is rebuilt with the new DTO appended, keeping the
                                // whole-array replacement used everywhere else.
                                var list = new List<PositionDto>(Positions) { newPosition };
                                Positions = list.ToArray();
                                // Turning filter mode off shows the full tree, so the new node is
                                // visible.
                                IsFilterMode = false;
                            }));
                    });
        }

        /// <summary>
        /// Returns, through the callback, the scopes assigned to a position, using the node's
        /// AssignedScopes as a cache. A null callback skips all work, a null node yields an empty
        /// array, and a missing cache triggers a server request whose result, or an empty array for
        /// a null reply, is stored on the node before the callback runs. With a cached value the
        /// callback runs synchronously.
        /// </summary>
        private void GetScopeAssignedScopes(CompanyItemViewModel group, Action<ScopeDto[]> callback)
        {
            if (callback == null)
            {   // Если никто не заинтересован по результату запроса - то и запроса не производим
                return;
            }

            if (group == null)
            {
                callback(new ScopeDto[0]);
                return;
            }

            var assignedScopes = group.AssignedScopes;
            if (assignedScopes == null)
            {   // Если скопы назначенные для выбранной позиции еще не получены - делаем запрос к серверу для выбранной позиции
                ScopesModel.Instance.RequestGetPositionAssignedScopes((ObjectIdRequest)group.Id, assignedScopesResponse =>
                {
                    var scopes = assignedScopesResponse != null ? assignedScopesResponse.Scopes : null;
                    if (scopes == null)
                        scopes = new ScopeDto[0];

                    // Caching on the node means the next edit of the same position skips the
                    // request, until a reload builds new nodes.
                    group.AssignedScopes = scopes;

                    callback(scopes);
                });
            }
            else
            {   // При наличии скопов в кэше назначенных для выбранной позиции - возвращаем их
                callback(assignedScopes);
            }
        }

        /// <summary>
        /// Applies an assignment to an existing set of scopes: unassigned ids are removed, and each
        /// assigned id found in Scopes is added or replaced by a clone carrying the assigned role.
        /// For example, values with scopes 5 and 7, with 7 unassigned and 9 assigned, give scope 5
        /// plus a clone of scope 9 with the new role. Ids absent from Scopes are ignored, and a
        /// null assignment returns values unchanged, even if null.
        /// </summary>
        private ScopeDto[] ApplyScopesAssignment(ScopeDto[] values, PositionScopesAssignment positionScopesAssignment)
        {
            if (positionScopesAssignment == null)
            {
                return values;
            }
            // Keyed by ScopeId, so duplicate ids in values collapse to the last one and null
            // entries are dropped.
            var selectedItems = values != null ? new Dictionary<int, ScopeDto>(values.Length) : new Dictionary<int, ScopeDto>();
            if (values != null)
            {
                foreach (var item in values)
                {
                    if (item != null)
                    {
                        selectedItems[item.ScopeId] = item;
                    }
                }
            }

            // Lookup of every known scope by id. Scopes must be non-null here, since its Length is
            // read directly.
            var allItems = new Dictionary<int, ScopeDto>(Scopes.Length);
            foreach (var item in Scopes)
            {
                if (item != null)
                {
                    allItems[item.ScopeId] = item;
                }
            }

            if (positionScopesAssignment.UnassignedScopeIds != null)
            {
                // Removing ids that are not present is harmless; the ContainsKey check just skips
                // them.
                foreach (var id in positionScopesAssignment.UnassignedScopeIds)
                {
                    if (selectedItems.ContainsKey(id))
                        selectedItems.Remove(id);
                }
            }

            if (positionScopesAssignment.ScopeRoleAssignments != null)
            {
                // When an assignment names the same scope twice, the later one wins, because each
                // entry overwrites the dictionary slot.
                foreach (var scopeRoleAssignment in positionScopesAssignment.ScopeRoleAssignments)
                {
                    ScopeDto scopeItem;
                    if (scopeRoleAssignment != null && allItems.TryGetValue(scopeRoleAssignment.ScopeId, out scopeItem))
                    {
                        // Для роли надо создавать новый объект - так как объекты общие и роль не роль позиции - а объекта в роли которой выступает позиция
                        var newItem = scopeItem.Clone();
                        newItem.Role = scopeRoleAssignment.Role;
                        selectedItems[scopeItem.ScopeId] = newItem;
                    }
                }
            }
            // The order follows dictionary enumeration, not the order of values or assignments.
            return selectedItems.Values.ToArray();
        }

        /// <summary>
        /// Builds the custom data to save for a position: every non-null item from the dialog is
        /// cloned and stamped with positionId. If cloning an item fails, the original item is
        /// stamped and returned instead, so it is changed in place. A null view model or null data
        /// returns null, and any other exception is logged and returns null.
        /// </summary>
        private CustomData[] GetPositionCustomData(PositionEditViewModel editPositionViewModel, int positionId)
        {
            //не все доп поля нужны позиции, оставим только нужные
            if (editPositionViewModel == null)
                return null;
            try
            {
                CustomData[] customDatas = editPositionViewModel.GetCustomData();//наборы всех доп полей нужных позиции, в том числе и шаблонные
                if (customDatas == null)
                    return null;
                // Null entries are filtered out before cloning, so the Select below never sees
                // null.
                return customDatas.Where(val => { return val != null; }).Select(val =>
                    {
                        try
                        {
                            CustomData copyCustomData = val.Clone();//создали копию
                            copyCustomData.DomainObjectId = positionId;
                            return copyCustomData;//вернули её дальше
                        }
                        catch (Exception)//если не удалось создать копию, корректируем оригинал
                        {                                            
                            val.DomainObjectId = positionId;
                            return val;
                        }
                    }).ToArray();
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
                return null;
            }
        }

        
        /// <summary>
        /// Wrapper used by AddCompanyCommand; the checks and the dialog are in AddScope.
        /// </summary>
        private void AddCompany()
        {
            AddScope(ScopeType.Company);
        }

        /// <summary>
        /// Wrapper used by AddDictionaryCommand; see AddScope.
        /// </summary>
        private void AddDictionary()
        {
            AddScope(ScopeType.Dictionary);
        }

        /// <summary>
        ///     Добавляет группу
        /// </summary>
        private void AddDepartment()
        {
            // Wrapper used by AddDepartmentCommand, the one add command the current ValidAddTypes
            // table can enable.
            AddScope(ScopeType.Department);
        }

        /// <summary>
        ///     Добавляет группу нужного типа
        /// </summary>
        /// <param name="typeG"> Тип добавлемой группы</param>
        private void AddScope(ScopeType typeG)
        {
            // Проверяем, выбрана ли группа, в которую добавляем группу - может не быть, если был переобновлен список скопов                                       
            if (SelectedItem == null)
            {
                // Leaves silently when nothing is selected, since the new scope needs a parent id
                // and a CompanyId from the selection.
                return;
            }
            // Заголовок диалога добавления группы
            string title;
            // Only the three addable types have a title. Any other value throws
            // ArgumentOutOfRangeException before a dialog is shown.
            switch (typeG)
            {
                case ScopeType.Company:
                    title = Resources.ScopesViewModel_AddCompanyTitle;
                    break;
                case ScopeType.Department:
                    title = Resources.ScopesViewModel_AddDepartmentTitle;
                    break;
                case ScopeType.Dictionary:
                    title = Resources.ScopesViewModel_AddDictionaryTitle;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("typeG");
            }

            // Dictionary maps to null here, so its dialog gets no domain object type.
            var type = GetScopeTypeId(typeG);
            
            // The title is passed for both text slots, and the last argument is null where
            // EditScope passes the id of the scope being edited.
            var viewModel = new EditNameAndDescriptionViewModel(title, title, true, false, type, null);           
            var view = new EditNameAndDescriptionView { Model = viewModel };

            DialogHelper.ShowWindow(view, viewModel, dialogResult =>
            {
                // Cancel or close ends the method before busy is set, so a cancelled dialog leaves
                // no state behind.
                if (dialogResult != true) return;

                var newName = viewModel.Name;
                var newDescription = viewModel.Description;

                // Busy is set before the request, so the add and edit commands are disabled until
                // Reload clears it.
                BusyState = new ScopeTabBusyState(true, Resources.ScopesView_BusyIndicatorSaving);
                try
                {                                    
                    // The new scope hangs under the selection and inherits its CompanyId. A
                    // selected node without a Scope throws here, and the catch below reloads.
                    var newScope = new ScopeDto
                    {
                        Description = newDescription,
                        Name = newName,
                        ParentId = SelectedItem.Id,
                        ScopeType = typeG,
                        CompanyId = _selectedItem.Scope.CompanyId
                    };
                        
                    ScopesModel.Instance.RequestCreateScope(newScope, itemId =>
                        {   
                            // A missing or zero id counts as failure: Reload(false) only clears
                            // busy and re-notifies, leaving the tree unchanged.
                            if (itemId == null || itemId.Id == null || itemId.Id.Value == 0)
                            {
                                Reload(false);
                                return;
                            }                               
                            // SaveCustomData clones each entry and stamps the clones with the new
                            // id, so the dialog's own objects are not modified.
                            var isDoneTask = this.SaveCustomData(viewModel.GetCustomData(), itemId.Id.Value);//сохраняем доп поля и заранее созданные во viewModel(может быть пустой)
                            isDoneTask.ContinueWithUi(() => 
                            {                             
                                Reload(false, () => 
                                {
                                    //создали группу
                                    newScope.ScopeId = itemId.Id.Value;
                                    // The local DTO is given the Administrator role, and the new
                                    // node is built from this DTO.
                                    newScope.Role = PositionRole.Administrator;
                                    var vm = new CompanyItemViewModel(newScope);
                                    // The parent is read again inside the callback; if the
                                    // selection was cleared in the meantime, the node goes to the
                                    // root.
                                    var parent = SelectedItem;
                                    if (parent != null)
                                    {   // Добавляем в ранее выбранную как родительскую группу
                                        parent.Children.Add(vm);
                                        vm.Parent = parent;
                                    }
                                    else
                                    {   // Если добавляем на верхний уровень иерархии - добавляем в корень
                                        Items.Add(vm);
                                    }
                                    // Appending to Scopes goes through the setter, which
                                    // recomputes billing visibility.
                                    var scopes = new List<ScopeDto>(Scopes) { newScope };
                                    Scopes = scopes.ToArray();

                                    IsFilterMode = false;
                                });
                            });
                        });
                        
                }
                catch (Exception ex)
                {
                    // Synchronous failures reload, which clears busy, and are then logged. They
                    // are not shown to the user here.
                    Reload(false);
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            });
        }

        /// <summary>Сохранить доп поля в базе</summary>
        /// <param name="customDatas">Доп поля для сохранения в базе</param>
        /// <param name="domainObjectId">Id объекта, которому принадлежат доп поля</param>
        private Task<ObjectOperationResponse> SaveCustomData(ICollection<CustomData> customDatas, int domainObjectId)
        {
            //сохраняем доп поля в базе
            customDatas = customDatas ?? new CustomData[0];
            // Each non-null entry is cloned, stamped with domainObjectId and collected. An entry
            // whose clone fails is logged and skipped, while the others are still saved. A null
            // collection becomes an empty one, and an empty mass update is still sent.
            List<CustomData> customDatasList = new List<CustomData>(customDatas.Count);
            foreach(CustomData customData in customDatas)
            {
                if (customData != null)
                {                    
                    try
                    {
                        CustomData copyCustomData = customData.Clone();
                        copyCustomData.DomainObjectId = domainObjectId;
                        customDatasList.Add(copyCustomData);
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }                                       
                }
            }
            // Returns the server task so callers can chain ContinueWithUi and clear busy only
            // after the save.
            return CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection() { CustomDatas = customDatasList.ToArray() });            
        }
        /// <summary>Вернуть информацию о скопах в виде словаря</summary>
        /// <param name="item">информация о скопах в древовидной структуре</param>
        private Dictionary<int,ScopeMaskModel> GetScopeMaskModels(CompanyItemViewModel item)
        {
            //информация о скопах в виде словаря
            var scopeMaskModels = new Dictionary<int, ScopeMaskModel>();
            // Collects only the descendants of item, not item itself. For example, a company with
            // departments D1 and D2, where D1 holds D3, gives entries for D1, D2 and D3, keyed by
            // Id.
            CollectScopeMaskModels(item.Children, scopeMaskModels);
            return scopeMaskModels;
        }
        /// <summary>
        /// Recursive depth-first walk. Children is null-checked only before recursing, so the
        /// top-level collection passed in must not be null. Nodes with the same Id overwrite each
        /// other.
        /// </summary>
        private void CollectScopeMaskModels(ObservableCollection<CompanyItemViewModel> items, Dictionary<int, ScopeMaskModel> scopeMaskModels)
        {
            foreach (var item in items)
            {
                scopeMaskModels[item.Id] = new ScopeMaskModel { Name = item.Name, Id = item.Id };
                if (item.Children != null && item.Children.Count > 0)
                {
                    CollectScopeMaskModels(item.Children, scopeMaskModels);
                }
            }
        }
        /// <summary>
        /// Writes one clone of customData per target scope, each stamped with that scope's id, in a
        /// single mass update. An empty list still sends an empty update.
        /// </summary>
        private Task<ObjectOperationResponse> SaveMaskForScopes(CustomData customData, List<ScopeMaskModel> scopeMaskModels)
        {
            //получили список новых данных по числу скопов
            var customDatasList = new List<CustomData>(scopeMaskModels.Count);
            foreach (var scopeMaskModel in scopeMaskModels)
            {
                var copyCustomData = customData.Clone();
                copyCustomData.DomainObjectId = scopeMaskModel.Id;
                customDatasList.Add(copyCustomData);
            }                
            //записали
            return CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection { CustomDatas = customDatasList.ToArray() });
        }
        #endregion

        #region Permission checks
        /// <summary>
        /// True only when the selection has a RoleId of Administrator or higher. A null RoleId
        /// makes the lifted comparison false, falls through, and fails the null check. For example,
        /// no selection gives false, a null role gives false, and Administrator gives true.
        /// </summary>
        private bool IsAdministratorSelected()
        {
            if (SelectedItem != null)
            {
                var role = SelectedItem.RoleId;
                if (role < (int)PositionRole.Administrator)
                {
                    return false;
                }
                return role != null;
            }
            return false;
        }   
        /// <summary>
        /// Delegates to CanAdd; see the note there on the ValidAddTypes table.
        /// </summary>
        private bool CanAddCompany()
        {
            return CanAdd(ScopeType.Company);            
        }

        /// <summary>
        /// Delegates to CanAdd with Department.
        /// </summary>
        private bool CanAddDepartment()
        {
            return CanAdd(ScopeType.Department);
        }

        /// <summary>
        /// Delegates to CanAdd with Dictionary.
        /// </summary>
        private bool CanAddDictionary()
        {
            return CanAdd(ScopeType.Dictionary);
        }

        /// <summary>
        ///     Возвращает признак доступности команды добавления подчиненного объекта
        /// </summary>
        /// <param name="type"> Тип добавлемой группы</param>
        /// <returns> true - если команда доступна и false если не доступна</returns>
        private bool CanAdd(ScopeType type)
        {
            // Requires not busy, a live connection, a typed selection and an administrator role,
            // then looks the selected type up in ValidAddTypes. For example, a selected Company
            // allows only Department; Department and Dictionary allow nothing. A ScopeType missing
            // from the table would make the indexer throw KeyNotFoundException.
            if (!IsBusy && ScoutServerConnection.Instance.IsConnected && (SelectedItem != null) && (SelectedItem.ScopeType != null)  && IsAdministratorSelected())
            {
                return ValidAddTypes[SelectedItem.ScopeType.Value].Contains(type);
            }
            return false;        
        }
    
        /// <summary>
        /// Same gate as CanAdd, but the final test is whether the selection may hold children
        /// rather than a specific type.
        /// </summary>
        private bool CanAddPosition()
        {
            if (!IsBusy && ScoutServerConnection.Instance.IsConnected && (SelectedItem != null) && (SelectedItem.ScopeType != null) && IsAdministratorSelected())
            {
                // A position goes under a scope that the tree lets hold children.
                return CanHaveChildren(SelectedItem);
            }
            return false;
        }       

        /// <summary>
        ///     Возвращает признак доступности команды редактирования имени и описания группы
        /// </summary>
        /// <returns> true - если команда доступна и false если не доступна</returns>
        private bool CanEdit()
        {
            // Checks both the connection singleton and the IsConnected flag, then requires Items
            // and a selection. A position is judged by its parent scope's role, and any other node
            // by its own role. Administrator or higher is required in both cases, and a null role
            // fails.
            if (!ScoutServerConnection.Instance.IsConnected)
                return false;

            if (!(IsConnected && Items != null && SelectedItem != null))
                return false;

            // The variable holds the selected node itself, not a role value.
            var role = SelectedItem;

            if (role == null)
                return false;

            if (role.IsPosition)
            {
                // Parent scope taken from _flatCompaniesList by ParentId. A position without a
                // ParentId, or whose parent is not found, cannot be edited.
                var item = GetParentScope(role);

                if (item == null)
                    return false;

                var roleId = item.RoleId;

                if (roleId < (int)PositionRole.Administrator)
                    return false;

                return roleId != null;
            }
            else
            {   // В ином случае проверяем что роль скоупа является ролью Администратора
                var roleId = role.RoleId;

                if (roleId < (int)PositionRole.Administrator)
                    return false;

                return roleId != null;
            }
        }

        /// <summary>
        /// Refresh is blocked only while busy; connection state is not checked here.
        /// </summary>
        private bool CanRefresh()
        {
            return !IsBusy;
        }

        /// <summary>
        ///     Показывает диалоговое окно для редактирования названия и описания группы
        /// </summary>
        private void Edit()
        {
            // Dispatches on the node kind. The connection and selection are re-checked here
            // because the command can run after they have changed.
            if (!ScoutServerConnection.Instance.IsConnected)
                return;

            if (this.SelectedItem == null)
                return;

            if (this.SelectedItem.IsPosition)
                EditPosition();
            else
                EditScope();
        }

        /// <summary>
        /// Edits a scope's name, description and custom data. For a non-company scope it sends an
        /// update request, saves custom data, and reloads to swap in a new node and Scopes entry.
        /// For a company it only saves custom data. It then offers to copy the parent's masks and,
        /// when the dialog asks for it, pushes the field-validation mask to all descendants.
        /// </summary>
        private void EditScope()
        {
            //Редактирование группы
            if (!ScoutServerConnection.Instance.IsConnected)
                return;

            var selectedItem = this.SelectedItem;

            if (selectedItem == null)
                return;

            // CanDeleteObjectInHierarchy is false only for a Company node whose Scope is null or
            // marked IsPortalCompany, so canRename is true exactly for those nodes.
            var canRename = !this.CanDeleteObjectInHierarchy(selectedItem);
            var scopeTypeId = GetScopeTypeId(selectedItem.ScopeType);

            EditNameAndDescriptionViewModel viewModel;
            // Company nodes get their dialog texts from the string table; other scope types use
            // Resources.
            if (this.SelectedItem.ScopeType == ScopeType.Company)
            {
                viewModel = new EditNameAndDescriptionViewModel(
                    StringTable.StringLookup.GetResourceString(28872), StringTable.StringLookup.GetResourceString(26762), true,
                                canRename, scopeTypeId, this.SelectedItem.Id) { Name = selectedItem.Name, Description = selectedItem.Description };
            }
            else
            {
                viewModel = new EditNameAndDescriptionViewModel(
                    Resources.ScopesViewModel_EditScopeTitle, Resources.EditNameAndDescriptionView_EditDepartmentHeader, true,
                                canRename, scopeTypeId, this.SelectedItem.Id) { Name = selectedItem.Name, Description = selectedItem.Description };
            }
            
            var view = new EditNameAndDescriptionView { Model = viewModel };

            DialogHelper.ShowWindow(view, viewModel, dialogResult =>
                {
                    if (dialogResult != true)
                        return;

                    // Read before busy is set, so a later change to the dialog model does not
                    // affect the request.
                    var newName = viewModel.Name;
                    var newDescription = viewModel.Description;                    

                    try
                    {   // Блокируем окно управления объектами до обработки запроса
                        BusyState = new ScopeTabBusyState(true, Resources.ScopesView_BusyIndicatorSaving);

                        // Read once here. OfferParentMasksCopy uses this same array after the
                        // requests are sent.
                        var customDatas = viewModel.GetCustomData();    

                        // The update DTO is rebuilt from the node plus the new name and
                        // description. A null ScopeType falls back to Company, and CompanyId
                        // requires the node's Scope to be present.
                        if (selectedItem.ScopeType != ScopeType.Company)
                        {//редактируем и записываем доп.поля в базу
                            var scope = new ScopeDto
                                {
                                    ScopeId = selectedItem.Id,
                                    Description = newDescription,
                                    Name = newName,
                                    ParentId = selectedItem.ParentId,
                                    ScopeType = selectedItem.ScopeType ?? ScopeType.Company,
                                    CompanyId = selectedItem.Scope.CompanyId
                                };

                            ScopesModel.Instance.RequestUpdateScope(scope,
                                                                    isDone =>
                                                                    {
                                                                        // A null or false result only reloads, which clears
                                                                        // busy, and leaves the tree as it was.
                                                                        if (isDone == null || !isDone.Result)
                                                                        {
                                                                            Reload(false);
                                                                            return;
                                                                        }                                                                            
                                                                        var isDoneTask = this.SaveCustomData(customDatas, selectedItem.Id);//сохраняем доп поля
                                                                        isDoneTask.ContinueWithUi(() => 
                                                                        {                                                                        
                                                                        Reload(false, () =>
                                                                            {
                                                                                // The replacement node keeps the old UnitsCount,
                                                                                // because the DTO carries no counts.
                                                                                var newItem = new CompanyItemViewModel(scope) { UnitsCount = selectedItem.UnitsCount };
                                                                                var parent = selectedItem.Parent;

                                                                                if (parent != null)
                                                                                {
                                                                                    // The slot is looked up by the current SelectedItem.
                                                                                    // When that is not among the parent's children, the
                                                                                    // index is -1 and nothing is replaced or reselected.
                                                                                    var index = parent.Children.IndexOf(this.SelectedItem);
                                                                                    if (index >= 0)
                                                                                    {
                                                                                        newItem.Parent = parent;
                                                                                        parent.Children[index] = newItem;
                                                                                        // Reselecting the replacement keeps the panel on the
                                                                                        // edited scope and, while populated, notifies the
                                                                                        // owner.
                                                                                        this.SelectedItem = newItem;
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    // A node with no parent is added to the root
                                                                                    // collection.
                                                                                    this.Items.Add(newItem);
                                                                                }


                                                                                // The Scopes entry with the same id is replaced; if
                                                                                // none exists, the DTO is appended. Either way the
                                                                                // setter recomputes billing visibility.
                                                                                var list = new List<ScopeDto>(this.Scopes);
                                                                                var scopeIndex = list.FindIndex(s => s.ScopeId == selectedItem.Id);

                                                                                if (scopeIndex >= 0)
                                                                                {
                                                                                    list[scopeIndex] = scope;
                                                                                    this.Scopes = list.ToArray();
                                                                                }
                                                                                else
                                                                                {
                                                                                    list.Add(scope);
                                                                                    this.Scopes = list.ToArray();
                                                                                }
                                                                            });
                                                                        });
                                                                    });
                        }
                        else
                        {
                            // For companies no scope update is sent: only the custom data is
                            // saved, then OnCustomDataSaved reloads, which clears busy.
                            this.SaveCustomData(viewModel.GetCustomData(), selectedItem.Id).ContinueWithUi(this.OnCustomDataSaved);//сохраняем доп поля
                        }
                        // Runs synchronously right after the requests above are issued, without
                        // waiting for their completion.
                        this.OfferParentMasksCopy(customDatas);//При необходимости обновляем доп поля в шаблонах отредактированного скопа
                    }                                       
                    catch (Exception ex)
                    {
                        // Any synchronous failure in this block is reported, and Reload(false)
                        // clears the busy state.
                        ExceptionPolicy.Instance.HandleException(ex);
                        Reload(false);
                    }
                    // Mask propagation runs only when the dialog's DialogResultCustomizableMasks
                    // is true; null or false skips it.
                    if (viewModel.DialogResultCustomizableMasks.HasValue && viewModel.DialogResultCustomizableMasks.Value)
                    {
                        try
                        {
                            // Every descendant of the current selection, keyed by id, is a
                            // candidate target for the mask.
                            Dictionary<int, ScopeMaskModel> scopeMaskModels = this.GetScopeMaskModels(this.SelectedItem);
                            // Only the field-validation entry is propagated. Without one in the
                            // dialog's data, nothing further happens.
                            var customData = viewModel.GetCustomData().FirstOrDefault(p => { return p.CustomDataType == FieldValidationIds.FieldValidationCustomTypeId; });
                            if (customData != null)
                            {
                                List<CustomDataResponse> allFieldValidationCustomData = null;
                                // Fetches the mask data of all descendants. The returned task is
                                // waited on synchronously here, and its callback fills the list.
                                UnitsModel.Instance.RequestMasksCustomData(scopeMaskModels.Select(c => { return c.Key; }).ToArray(), (masks1) =>
                                {
                                    allFieldValidationCustomData = new List<CustomDataResponse>(masks1.Values);
                                }).Wait();

                                // Responses with a NotFound error mark descendants that have no
                                // mask yet. They are collected and then removed, so the remaining
                                // list holds only existing data.
                                var scopesWithoutMask = allFieldValidationCustomData.Where(p => { return p.ErrorCode != null && p.ErrorCode.Value == CustomDataErrorCode.NotFound; }).Select(c => c.CustomData.DomainObjectId).ToList();
                                allFieldValidationCustomData.RemoveAll(p => { return p.ErrorCode != null && p.ErrorCode.Value == CustomDataErrorCode.NotFound; });
                                
                                List<ScopeMaskModel> maskedScopesModels = new List<ScopeMaskModel>();
                                foreach (var mask in allFieldValidationCustomData)
                                {
                                    // Only responses whose Data is FieldValidationCustomData
                                    // become candidates for overwriting. Their names come from the
                                    // descendant dictionary, so each id must be one of the
                                    // descendants.
                                    if (mask.CustomData.Data is FieldValidationCustomData)
                                        maskedScopesModels.Add(new ScopeMaskModel
                                        {
                                            Id = mask.CustomData.DomainObjectId,
                                            Name = scopeMaskModels[mask.CustomData.DomainObjectId].Name
                                        });
                                }

                                List<ScopeMaskModel> noMaskScopesModels = new List<ScopeMaskModel>();
                                foreach (int scopeId in scopesWithoutMask)
                                {
                                    noMaskScopesModels.Add(new ScopeMaskModel
                                    {
                                        Id = scopeId,
                                        Name = scopeMaskModels[scopeId].Name
                                    });
                                }
                                // When some descendants already have masks, the user picks which
                                // to overwrite. The checked ones are saved first, then the ones
                                // without a mask, then the panel reloads. For example, with D1
                                // masked and D2, D3 unmasked, leaving D1 unchecked updates only D2
                                // and D3. Cancelling saves nothing.
                                if (maskedScopesModels.Any())
                                {
                                    var overwriteMasksDialogViewModel = new OverwriteMasksDialogViewModel(Resources.OverwriteMasksDialogView_OverwriteFieldValuesFormat, maskedScopesModels);
                                    var overwriteMasksDialogView = new OverwriteMasksDialogView { Model = overwriteMasksDialogViewModel };
                                    DialogHelper.ShowWindow(overwriteMasksDialogView, overwriteMasksDialogViewModel, dialogRes => 
                                    {
                                        if (dialogRes != true)
                                            return;
                                        var list = overwriteMasksDialogViewModel.ScopeMaskModels.Where(s => { return s.IsChecked; }).ToList();
                                        this.SaveMaskForScopes(customData, list).ContinueWithUi(() =>
                                            this.SaveMaskForScopes(customData, noMaskScopesModels).ContinueWithUi(this.OnMasksOverwritten));
                                    });
                                }
                                else
                                {
                                    // When no descendant has mask data, every descendant receives
                                    // the mask, and OnMasksSaved reloads.
                                    this.SaveMaskForScopes(customData, scopeMaskModels.Values.ToList()).ContinueWithUi(this.OnMasksSaved);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionPolicy.Instance.HandleException(ex);
                            Reload(false);
                        }
                    }
                });
        }

        /// <summary>
        /// Offers to copy the parent's masks into the edited scope when the scope's
        /// field-validation data is still default. The parent's data is fetched synchronously, for
        /// a Company or Department parent only. If the parent has non-default data and the copy
        /// dialog lists any unit or driver masks, the user's choice is written to the edited scope.
        /// customDatas must not be null, and a selection is required.
        /// </summary>
        private void OfferParentMasksCopy(CustomData[] customDatas)
        {//При необходимости обновляем доп поля в шаблонах отредактированного скопа
            var fieldsValidationCustomData = customDatas.Where(p => {
                    return p.CustomDataType == FieldValidationIds.FieldValidationCustomTypeId;
                }).FirstOrDefault();
            if (fieldsValidationCustomData != null)
            {
                var tabFieldsValidationCustomData = fieldsValidationCustomData.Data as FieldValidationCustomData;
                // A root scope has no parent to copy from.
                if (SelectedItem.Parent != null)
                {
                    if (tabFieldsValidationCustomData != null)
                        if (tabFieldsValidationCustomData.IsDefaultData())
                        {
                            CustomDataResponse customDataResponse = null;
                            // Parents of other types leave the response null, and nothing is
                            // offered.
                            if (SelectedItem.Parent.ScopeType == ScopeType.Company)
                            {//если родитель компания
                                customDataResponse = CustomDataModel.Instance.GetCustomData(
                                    new CustomDataRequest
                                    {
                                        CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                                        DomainObjectType = CoreDomainObject.Company,
                                        DomainObjectId = SelectedItem.Parent.Id
                                    }).Result;
                            }
                            else if (SelectedItem.Parent.ScopeType == ScopeType.Department)
                            {//если родитель отдел
                                customDataResponse = CustomDataModel.Instance.GetCustomData(
                                    new CustomDataRequest
                                    {
                                        CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                                        DomainObjectType = CoreDomainObject.Department,
                                        DomainObjectId = SelectedItem.Parent.Id
                                    }).Result;
                            }
                            // The null-conditional chain covers a missing response, a missing
                            // CustomData, or data of another type.
                            var fieldValidationCustomData = customDataResponse?.CustomData?.Data as FieldValidationCustomData;
                            if (fieldValidationCustomData != null)
                            {//используем уже готовое
                                if (!fieldValidationCustomData.IsDefaultData())
                                {
                                    var copyMasksDialogViewModel = new CopyMasksDialogViewModel(fieldValidationCustomData, SelectedItem.Parent.Name);
                                    var copyMasksDialogView = new CopyMasksDialogView { Model = copyMasksDialogViewModel };
                                    // The dialog is shown only when the parent has at least one
                                    // unit or driver mask to offer.
                                    if (copyMasksDialogViewModel.UnitMasks.Count > 0 || copyMasksDialogViewModel.DriverMasks.Count > 0)
                                        DialogHelper.ShowWindow(copyMasksDialogView, copyMasksDialogViewModel, result =>
                                        {
                                            if (result != true)
                                                return;
                                            // The parent's response object is reused: its Data is
                                            // replaced with the chosen masks and it is retargeted
                                            // to the edited scope before a clone is sent.
                                            var customData = customDataResponse.CustomData;
                                            customData.Data = copyMasksDialogViewModel.GetFieldValidationCustomData();
                                            customData.DomainObjectId = fieldsValidationCustomData.DomainObjectId;
                                            customData.DomainObjectType = fieldsValidationCustomData.DomainObjectType;
                                            // The update is sent without waiting for it and
                                            // without a reload afterwards.
                                            CustomDataModel.Instance.UpdateCustomData(customData.Clone());
                                        });
                                }
                            }
                        }
                }
            }
        }
        /// <summary>
        /// Edits the selected position. It needs the position's parent scope for the dialog's role
        /// and scope id, then loads the assigned scopes, which may come from cache. On OK it
        /// updates the position, saves its custom data, assigns scopes, and reloads to swap in a
        /// new node and Positions entry. Edit has already checked that SelectedItem is not null.
        /// </summary>
        private void EditPosition()
        {//Редактирование позиции
            if (!ScoutServerConnection.Instance.IsConnected)
                return;

            if (!this.SelectedItem.ParentId.HasValue)
                return;

            // The parent must be a scope node with a Scope; otherwise the edit is abandoned before
            // busy is set.
            var parentCompany = FindScopeById(this.SelectedItem.ParentId.Value);

            if (parentCompany == null || parentCompany.Scope == null)
                return;

            // Busy covers the possible server round trip for assigned scopes, and is cleared again
            // when the dialog closes.
            BusyState = new ScopeTabBusyState(true);

            GetScopeAssignedScopes(this.SelectedItem, assignedScopes =>
            {
                var editPositionViewModel = new PositionEditViewModel(parentCompany.Scope.Role,
                                                                      parentCompany.Scope.ScopeId,
                                                                      this.Scopes, 
                                                                      assignedScopes, this.SelectedItem.Position);
                var editPositionView = new EditPositionView { Model = editPositionViewModel };
                DialogHelper.ShowWindow(editPositionView, editPositionViewModel, dialogResult =>
                {
                    // Cleared first so that a cancel leaves the panel idle. On OK it is set again
                    // just below.
                    BusyState = new ScopeTabBusyState(false);

                    if (dialogResult != true)
                        return;

                    try
                    {
                        BusyState = new ScopeTabBusyState(true);

                        var updatedPosition = editPositionViewModel.GetPosition();
                        // Read once. The same assignment is sent to the server and applied locally
                        // to the new node.
                        var scopesAssigment = editPositionViewModel.GetScopesAssignment();

                        ScopesModel.Instance.RequestUpdatePosition(updatedPosition, isUpdated =>
                        {
                            // A failed update skips custom data and scope assignment;
                            // Reload(false) only clears busy.
                            if (isUpdated == null || !isUpdated.Result)
                            {
                                Reload(false);
                                return;
                            }

                            var newCustomDatas = GetPositionCustomData(editPositionViewModel, updatedPosition.PositionId);//доп. поля

                            // The order is fixed: custom data is saved before scopes are assigned,
                            // and the reload waits for the assignment callback.
                            SaveCustomData(newCustomDatas, updatedPosition.PositionId).ContinueWithUi(() =>//доп. поля
                                ScopesModel.Instance.RequestAssignPositionScopes(
                                    new PositionScopesAssignment
                                    {
                                        PositionId = updatedPosition.PositionId,
                                        ScopeRoleAssignments = scopesAssigment.ScopeRoleAssignments,
                                        UnassignedScopeIds = scopesAssigment.UnassignedScopeIds
                                    },
                                    isDone =>
                                    {
                                        Reload(false, () =>
                                        {
                                            var selectedItem = this.SelectedItem;    // Сохраняем текущее значение SelectedItem во избежания побочных эффектов при асинхронном изменении SelectedItem                                   
                                            if (selectedItem != null)
                                            {
                                                // The replacement keeps UnitsCount and applies the
                                                // assignment to the old AssignedScopes. When that
                                                // cache was never filled, the result holds only the
                                                // newly assigned scopes.
                                                var newItem = new CompanyItemViewModel(updatedPosition) 
                                                                  {
                                                                      UnitsCount = selectedItem.UnitsCount,
                                                                      AssignedScopes = ApplyScopesAssignment(selectedItem.AssignedScopes, scopesAssigment)
                                                                  };
                                                var parent = selectedItem.Parent;
                                                if (parent != null)
                                                {
                                                    // If the captured node is no longer among its
                                                    // parent's children, the index is -1 and neither the
                                                    // tree nor the selection changes.
                                                    var index = parent.Children.IndexOf(selectedItem);
                                                    if (index >= 0)
                                                    {
                                                        newItem.Parent = parent;
                                                        parent.Children[index] = newItem;
                                                        this.SelectedItem = newItem;
                                                    }
                                                }
                                                else
                                                {
                                                    this.Items.Add(newItem);
                                                }

                                                // Same replace-or-append pattern as for Scopes,
                                                // matched on PositionId.
                                                var list = new List<PositionDto>(this.Positions);
                                                var positionIndex = list.FindIndex(p => p.PositionId == selectedItem.Id);

                                                if (positionIndex >= 0)
                                                {
                                                    list[positionIndex] = updatedPosition;
                                                    this.Positions = list.ToArray();
                                                }
                                                else
                                                {
                                                    list.Add(updatedPosition);
                                                    this.Positions = list.ToArray();
                                                }
                                            }
                                        });
                                    }));
                        });
                    }
                    catch (Exception ex)
                    {
                        // Commands are refreshed explicitly here because the BusyState setter does
                        // not do it.
                        BusyState = new ScopeTabBusyState(false);
                        UpdateCommands();
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                });
            });
        }

        /// <summary>
        ///     Удаляет выбранный объект
        /// </summary>
        private void Delete()
        {
            // The connection is checked again because the command may run after it dropped.
            if (!ScoutServerConnection.Instance.IsConnected)
                return;

            if (SelectedItem == null)
                return;


            // Deletion continues in OnDeleteConfirmed, which receives the dialog result.
            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText, OnDeleteConfirmed,
            MessageButtons.YesNo, Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);

        }

        /// <summary>
        /// Deleting requires a selection, a connection, non-null Items, a node that
        /// CanDeleteObjectInHierarchy allows, and a parent scope whose role is Administrator or
        /// higher. Root nodes have no parent scope, so they cannot be deleted, and a null parent
        /// role fails the lifted comparison.
        /// </summary>
        private bool CanDelete()
        {
            var role = GetParentScope(SelectedItem);
            return SelectedItem != null && IsConnected && Items != null && CanDeleteObjectInHierarchy(SelectedItem) && role != null && role.RoleId >= (int)PositionRole.Administrator;         
        }

        /// <summary>Блокировать кнопку выгрузки биллинга после запроса</summary>
        private bool _getBilling = false;
        /// <summary>
        ///     Команда выгрузки биллинга
        /// </summary>        
        private void Billing()
        {            
            // _getBilling stays true until OnBillingInfoReceived's finally block resets it, so
            // BillingCommand is disabled while the request and the report are in progress.
            _getBilling = true;
            UpdateCommands();

            Task<BillingInfoResponse> task;
            // A selected Company limits the billing data to that company; any other selection, or
            // none, requests the full billing info.
            if (SelectedItem != null && SelectedItem.ScopeType == ScopeType.Company)
                task = BillingModel.Instance.RequestBillingInfoFiltered(new ObjectIdRequest(SelectedItem.Id));
            else
                task = BillingModel.Instance.RequestBillingInfo();

            // The continuation is not bound to the UI thread, which is why OnBillingInfoReceived
            // posts each dialog through BeginInvokeInUiThread.
            task.ContinueWith(OnBillingInfoReceived);   
        }


        /// <summary>
        /// Asks for a target path and writes the report bytes. Null data only shows an error. The
        /// save dialog repeats until the user cancels, or picks a non-empty name whose existing
        /// file, if any, can be deleted. File.Create then writes the whole array in one call.
        /// </summary>
        private void SaveBillingFile(byte[] excelData)   
        {       
            if (excelData == null)
            {
                DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_Error);
                return;
            }

            string fileName = null;

            // Loops so that an empty name or a file that cannot be deleted reopens the dialog
            // instead of failing.
            while (true)
            {
                // The suggested name embeds the current date as day.month.year with an .xlsx
                // extension.
                var dialog = new Microsoft.Win32.SaveFileDialog
                {
                    InitialDirectory = @"c:\",
                    RestoreDirectory = true,
                    FileName = string.Format("Billing_{0:dd.MM.yyyy}.xlsx", DateTimeHelper.Now)
                };

                var result = dialog.ShowDialog();
                if (result != true)
                {
                    // Пользователь отказался от сохранения
                    return;
                }

                if (dialog.SafeFileName == string.Empty)
                {
                    DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_Error);
                    continue;
                }
    
                fileName = dialog.FileName;

                // An existing file is deleted first, so File.Create always starts from an empty
                // file.
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception)
                    {
                        DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_RewriteError);
                        continue;
                    }
                }
                break;
            }

            using (var stream = File.Create(fileName))
            {
                stream.Write(excelData, 0, excelData.Length);
            }
        }

        /// <summary>
        /// Billing needs a connection and a loaded tree, and is blocked while a previous request is
        /// running.
        /// </summary>
        private bool CanBilling()
        {
            return IsConnected && Items != null && !_getBilling;
        }

        /// <summary>
        /// Finds the parent scope node of an item in the flat list, ignoring positions that share
        /// the id. It returns null for a null item or a missing ParentId, and otherwise requires
        /// _flatCompaniesList to be loaded.
        /// </summary>
        private CompanyItemViewModel GetParentScope(CompanyItemViewModel selectedItem)
        {
            if (selectedItem == null)
                return null;
            if (!selectedItem.ParentId.HasValue)
                return null;
            return _flatCompaniesList.FirstOrDefault(x => x.Id == selectedItem.ParentId.Value && !x.IsPosition);
        }
        /// <summary>
        ///     Запрашивает у сервера данные для заполнения панели управления объектами
        /// </summary>
        public void Refresh()
        {
            // A full reload that fetches from the server, shows the loading indicator, and
            // finishes in OnScopesLoaded.
            Reload(true);
        }

        /// <summary>Запрашивает у сервера данные для заполнения панели управления объектами</summary>
        private void Reload(bool beingBusy, Action callback = null)
        {
            // With beingBusy false nothing is fetched: the callback is posted to the UI thread,
            // then busy is cleared, commands are refreshed, and the owner is told the current
            // selection. Add, edit and delete use this path to patch the tree locally.
            if (!beingBusy)
            {
                LoadScopes(false, () =>
                {
                    if (callback != null)
                        callback();

                    BusyState = new ScopeTabBusyState(false);
                    UpdateCommands();
                    NotifySelectedCompanyChanged(SelectedItem);
                });

                return;
            }

            // The full path sets the loading indicator first; OnScopesLoaded clears it when the
            // data, or a failure, comes back.
            BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            try
            {   // Получаем составные части информации о скопах для вью модели скопов
                LoadScopes(true, OnScopesLoaded);
            }
            catch (Exception ex)
            {
                // Only exceptions raised while starting the load land here. Failures inside the
                // request callbacks go to OnScopesLoaded instead.
                BusyState = new ScopeTabBusyState(false);
                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        private void RaiseResetFilter()
        {
            // Copies the delegate before invoking it, like the other raise helpers.
            var resetFilter = _resetFilter;
            if (resetFilter != null)
                resetFilter();
        }

        /// <summary>
        ///     Получение ответа от сервера, заполнение списка объектов
        /// </summary>
        private void LoadScopes(bool reload, Action loadedCallback)
        {
            // A non-reload call, or a call while a load is already running, just posts the
            // callback to the UI thread. Only one fetch is in flight at a time, guarded by
            // _isPopulated.
            if (!_isPopulated || !reload)
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (loadedCallback != null)
                        loadedCallback();
                });
                return;
            }

            // Cleared before the request, so selection changes made while the tree is rebuilt stay
            // silent.
            _isPopulated = false;

            // Scopes are fetched first; positions are requested only from the scopes callback,
            // each on its own task. Any null reply calls loadedCallback without changing the tree.
            Task.Factory.StartNew(() =>
                ScopesModel.Instance.RequestGetAvailableScopes(scopes =>
                {
                    if (scopes == null)
                    {
                        if (loadedCallback != null)
                            loadedCallback();

                        return;
                    }

                    Task.Factory.StartNew(() =>
                        ScopesModel.Instance.RequestGetAvailablePositions(positions =>
                        {
                            if (positions == null)
                            {
                                if (loadedCallback != null)
                                    loadedCallback();

                                return;
                            }

                            try
                            {
                                // Both arrays are replaced before the tree is built, with null
                                // replies turned into empty arrays.
                                Scopes = scopes.Scopes ?? new ScopeDto[0];
                                Positions = positions.Positions ?? new PositionDto[0];

                                // CanHaveChildren is passed in, which links the tree builder to
                                // the same ValidAddTypes table the add commands use.
                                var result = ScopesHelper.BuildCompaniesTree(scopes, positions, CanHaveChildren);

                                if (result == null)
                                {
                                    if (loadedCallback != null)
                                        loadedCallback();

                                    return;
                                }

                                // The flat list is replaced before Items, because assigning Items
                                // runs UpdateCommands, and CanDelete then searches the flat list
                                // through GetParentScope.
                                _flatCompaniesList = new List<CompanyItemViewModel>(result.FlatPresentation);

                                Items = new ObservableCollection<CompanyItemViewModel>(result.TreePresentation);

                                // Counts are filled in before the callback, so OnScopesLoaded sees
                                // a tree that already has its numbers.
                                LoadUnitsCount(() =>
                                {
                                    if (loadedCallback != null)
                                        loadedCallback();
                                });
                            }
                            catch (Exception)
                            {
                                if (loadedCallback != null)
                                    loadedCallback();
                            }
                        }));
                }));
        }

        /// <summary>
        /// Scope nodes whose type has a non-empty entry in ValidAddTypes may hold children. With
        /// the current table that is only Company; positions, untyped nodes and null never qualify.
        /// </summary>
        private static bool CanHaveChildren(CompanyItemViewModel item)
        {
            return item != null &&
                   item.ScopeType != null &&
                   !item.IsPosition &&
                   ValidAddTypes[item.ScopeType.Value].Length != 0;
        }

        /// <summary>
        /// Получение количества юнитов у скопов
        /// </summary>
        private void LoadUnitsCount(Action loadedCallback)
        {
            // While an earlier request is pending, the callback runs at once and no second request
            // is made.
            if (_isUnitsCountLoading)
            {   // Не запрашиваем повторно, если предыдущий запрос еще не выполнен
                if (loadedCallback != null)
                    loadedCallback();

                return;
            }

            _isUnitsCountLoading = true;
            _isPopulated = false;

            // The counts arrive on a task continuation and are applied on the UI thread, where the
            // tree nodes live.
            UnitsModel.Instance.RequestAvailableScopesUnitsCountInfo().ContinueWith(task =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    try
                    {
                        var unitsCountInfo = task.Result;
                        // A null reply marks the tree populated and returns early; the finally
                        // block still runs the callback.
                        if (unitsCountInfo == null)
                        {
                            _isPopulated = true;
                            return;
                        }

                        // Scope nodes indexed by Id, so each server entry is matched in one
                        // lookup. Position nodes are excluded because their ids could collide with
                        // scope ids.
                        var scopeItems = new Dictionary<int, CompanyItemViewModel>();
                        foreach (var companyItemViewModel in _flatCompaniesList)
                        {
                            if (companyItemViewModel != null && !companyItemViewModel.IsPosition)
                            {
                                scopeItems[companyItemViewModel.Id] = companyItemViewModel;
                            }
                        }

                        foreach (var scopeUnits in unitsCountInfo.ScopeUnits)
                        {   // Заполняем информацию о количестве юнитов по id скопа
                            CompanyItemViewModel item;
                            // Counts for scope ids that are not in the tree are ignored.
                            if (scopeItems.TryGetValue(scopeUnits.ScopeId, out item) && item != null)
                            {
                                item.UnitsCount = scopeUnits.UnitsCount;
                            }
                        }

                        // Position nodes are keyed by PositionId; two nodes with the same
                        // PositionId would make ToDictionary throw.
                        var positionItems = _flatCompaniesList.Where(item => item.Position != null)
                                                              .ToDictionary(item => item.Position.PositionId, item => item);
                        // Running total of units on matched positions. For example, positions
                        // reporting 2 and 0 give 2, while two positions reporting 0 give 0.
                        var positionUnitsCount = 0;
                        foreach (var positionUnits in unitsCountInfo.PositionUnits)
                        {   // Заполняем информацию о количестве юнитов по id позиции
                            CompanyItemViewModel item;
                            if (positionItems.TryGetValue(positionUnits.PositionId, out item) && item != null)
                            {
                                item.UnitsCount = positionUnits.UnitsCount;
                                positionUnitsCount += positionUnits.UnitsCount;
                            }
                        }

                        // With no units on any position there is nothing to filter, so filter mode
                        // is turned off and the whole tree is shown.
                        if (positionUnitsCount == 0)
                        {
                            IsFilterMode = false;
                        }
                    }
                    finally
                    {
                        // The guard is reset and the callback invoked even when processing throws,
                        // so the caller can clear busy.
                        _isUnitsCountLoading = false;
                        if (loadedCallback != null)
                        {   // Информируем о выполнении действия колбеком если он назначен
                            loadedCallback();
                        }
                    }
                });
            });
        }
        #endregion
        #region Контроллер сбросов фильтра
        /// <summary>
        /// Raised by OnScopesLoaded after each full load, through RaiseResetFilter.
        /// </summary>
        public event Action ResetFilter
        {
            add { _resetFilter += value; }
            remove { _resetFilter -= value; }
        }
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Returns the scope node with the given id, skipping positions. Negative ids, such as the
        /// -1 used for a missing parent, and an unloaded tree both return null.
        /// </summary>
        public CompanyItemViewModel FindScopeById(int id)
        {
            if (id < 0)
                return null;

            if (_flatCompaniesList == null)
                return null;

            return _flatCompaniesList.FirstOrDefault(item => !item.IsPosition && item.Id == id);
        }

        /// <summary>
        /// Counterpart of FindScopeById that matches only position nodes.
        /// </summary>
        public CompanyItemViewModel FindPositionById(int id)
        {
            if (id < 0)
                return null;

            if (_flatCompaniesList == null)
                return null;

            return _flatCompaniesList.FirstOrDefault(item => item.IsPosition && item.Id == id);
        }

        /// <summary>
        /// Обновляет состояние доступности всех команд модуля "Объекты управления"
        /// </summary>
        private void UpdateCommands()
        {
            // Makes the view ask each command's can-execute delegate again. It is called after any
            // change to busy, connection, selection or Items.
            this.AddCompanyCommand.RaiseCanExecuteChanged();
            this.AddDepartmentCommand.RaiseCanExecuteChanged();
            this.AddDictionaryCommand.RaiseCanExecuteChanged();
            this.AddPositionCommand.RaiseCanExecuteChanged();
            this.EditCommand.RaiseCanExecuteChanged();
            this.DeleteCommand.RaiseCanExecuteChanged();
            this.RefreshCommand.RaiseCanExecuteChanged();
            this.BillingCommand.RaiseCanExecuteChanged();
            this.FindNextCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Decides whether a node may be deleted; EditScope also passes its negation to the dialog.
        /// Null, positions and non-company scopes are allowed. A company with no Scope is not
        /// allowed, and any other company is allowed unless IsPortalCompany is set.
        /// </summary>
        private bool CanDeleteObjectInHierarchy(CompanyItemViewModel item)
        {
            if (item == null)
                return true;

            if (item.IsPosition)
                return true;

            if (item.ScopeType != null && item.ScopeType != ScopeType.Company)
                return true;

            if (item.Scope == null)
                return false;

            return !item.Scope.IsPortalCompany;
        }
        #endregion

        /// <summary>
        /// Starts after the current selection only when the search text repeats, so the first
        /// search with new text begins from the top. A match becomes the selection and is announced
        /// through FindSearchingItem; no match leaves the selection as it is.
        /// </summary>
        private void FindNextItem(string searchText)
        {
            if (Items == null)
                return;

            var startItem = (_lastSearchText == searchText) ? SelectedItem : null;
            var item = FindItem(Items, searchText, ref startItem);
            // Stored after the search, so the next call with the same text continues from the
            // match just selected.
            _lastSearchText = searchText; 
            if(item != null)
            {
                SelectedItem = item;
                OnFindSearchingItem(item);
            }
        }

        /// <summary>
        /// Depth-first, parent before children, case-insensitive substring search over Name. item
        /// is a start marker: while it is set, matches are skipped until the walk passes the marker
        /// node, which clears it. For example, with "North" selected and "Northeast" later in the
        /// walk, searching "north" again skips North and returns Northeast. The search does not
        /// wrap around to the beginning.
        /// </summary>
        private CompanyItemViewModel FindItem(IEnumerable<CompanyItemViewModel> items, string searchText, ref CompanyItemViewModel item)
        {
            if(items == null)
                return null;

            // Empty or null text matches nothing, so FindNext with a blank box does nothing.
            if (String.IsNullOrEmpty(searchText))
                return null;

            string lowerSearchText = searchText.ToLower();
            foreach (var groupItem in items)
            {   // Если не нашли до текущего элемента - ищем далее
                // Name must not be null, since ToLower is called on it directly.
                if(groupItem.Name.ToLower().Contains(lowerSearchText) && item == null)
                {
                    return groupItem;
                }
                else
                {   // Искомый элемент найден - обнуляем
                    if(groupItem == item)
                        item = null;
                }

                // Children are searched right after their parent, so the marker can be cleared
                // inside a subtree and the next match found there.
                var res = FindItem(groupItem.Children, searchText, ref item);
                if(res != null)
                    return res;
            }
            return null;
        }

        /// <summary>
        /// Command handler; the search logic lives in FindNextItem.
        /// </summary>
        private void FindNext()
        {
            FindNextItem(SearchText);
        }

        /// <summary>
        /// Maps Company and Department to their domain object ids; Dictionary, other values and
        /// null give null.
        /// </summary>
        private static Guid? GetScopeTypeId(ScopeType? scopeType)
        {
            if (scopeType == null)
                return null;

            switch (scopeType.Value)
            {
                case ScopeType.Company:
                    return CoreDomainObject.Company;
                case ScopeType.Department:
                    return CoreDomainObject.Department;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Loads both filter button images once for all instances, from pack-relative resource
        /// URIs.
        /// </summary>
        static ScopesViewModel()
        {
            VisibilityCollapsed = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Resources/Buttons/collapsed.PNG", UriKind.Relative));
            VisibilityExpanded = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Resources/Buttons/expanded.PNG", UriKind.Relative));
        }
        /// <summary>
        /// Completion of a company's custom data save; Reload(false) clears busy and re-notifies.
        /// </summary>
        private void OnCustomDataSaved()
        {
            Reload(false);
        }

        /// <summary>
        /// Completion of the mask overwrite chain; clears busy through Reload(false).
        /// </summary>
        private void OnMasksOverwritten()
        {
            Reload(false);
        }

        /// <summary>
        /// Completion of saving masks to every descendant; clears busy through Reload(false).
        /// </summary>
        private void OnMasksSaved()
        {
            Reload(false);
        }

        /// <summary>
        /// Runs the confirmed delete. A position or a scope is deleted on the server, then
        /// Reload(false)'s callback removes the captured node from its parent, found by ParentId,
        /// and selects the parent. A root node is removed from Items and the first remaining root
        /// is selected. Finally the first matching entry is dropped from Positions or Scopes.
        /// </summary>
        private void OnDeleteConfirmed(bool? dialogResult)
        {
            if (dialogResult != true) return;

            BusyState = new ScopeTabBusyState(true, Resources.ScopesView_BusyIndicatorSaving);
            // Captured before the request, so the callbacks act on the node that was confirmed
            // even if the selection changes.
            var selectedItem = this.SelectedItem;

            try
            {
                if (selectedItem.IsPosition)
                {
                    ScopesModel.Instance.RequestDeletePosition(new ObjectIdRequest(this.SelectedItem.Id),
                        isDone =>
                        {
                            Reload(false, () =>
                            {
                                // A missing ParentId becomes -1, which FindScopeById rejects, so
                                // the root branch is used.
                                var parentItemId = selectedItem.ParentId ?? -1;
                                var parent = FindScopeById(parentItemId);

                                if (parent != null)
                                {
                                    if (parent.Children.IndexOf(selectedItem) >= 0)
                                    {
                                        parent.Children.Remove(selectedItem);
                                    }

                                    this.SelectedItem = parent;
                                }
                                else
                                {
                                    if (this.Items.IndexOf(selectedItem) >= 0)
                                    {
                                        this.Items.Remove(selectedItem);
                                    }

                                    // After removing a root node, the first remaining root is
                                    // selected, or null when none is left.
                                    this.SelectedItem = this.Items.FirstOrDefault();
                                }

                                // Only the first entry with the deleted id is removed, and the
                                // array is replaced only when one was found.
                                var list = new List<PositionDto>(this.Positions);
                                for (var i = 0; i < list.Count; i++)
                                {
                                    if (list[i].PositionId != selectedItem.Id)
                                    {
                                        continue;
                                    }

                                    list.RemoveAt(i);

                                    this.Positions = list.ToArray();
                                    break;
                                }
                            });
                        });
                }
                else
                {
                    ScopesModel.Instance.RequestDeleteScope(selectedItem.Id,
                        isDone =>
                        {
                            Reload(false, () =>
                            {
                                var parentItemId = selectedItem.ParentId ?? -1;
                                var parent = FindScopeById(parentItemId);

                                if (parent != null)
                                {
                                    if (parent.Children.IndexOf(selectedItem) >= 0)
                                    {
                                        parent.Children.Remove(selectedItem);
                                    }

                                    this.SelectedItem = parent;
                                }
                                else
                                {
                                    if (this.Items.IndexOf(selectedItem) >= 0)
                                    {
                                        this.Items.Remove(selectedItem);
                                    }

                                    this.SelectedItem = this.Items.FirstOrDefault();
                                }

                                // Same single-removal pattern for Scopes, whose setter also
                                // recomputes billing visibility.
                                var list = new List<ScopeDto>(this.Scopes);
                                for (int i = 0; i < list.Count; i++)
                                {
                                    if (list[i].ScopeId != selectedItem.Id)
                                    {
                                        continue;
                                    }

                                    list.RemoveAt(i);

                                    this.Scopes = list.ToArray();
                                    break;
                                }
                            });
                        });
                }
            }
            catch (Exception ex)
            {
                Reload(false);
                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        /// <summary>
        /// Handles the billing reply off the UI thread. A null reply or an unsuccessful one shows
        /// an error, using the server's text when present. A successful reply is rendered to Excel
        /// bytes and saved on the UI thread, and a render failure shows its own message.
        /// Exceptions, including those rethrown by Result from a faulted task, show a general
        /// error. The finally block always re-enables the command.
        /// </summary>
        private void OnBillingInfoReceived(Task<BillingInfoResponse> getBillingInfoTask)   
        {       
            try
            {
                if (getBillingInfoTask.Result == null)
                {                    
                    ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_Error));
                    LogManager.MainLog.Error("ScopesViewModel. CoreProcessor [ViewBilling]: getBillingInfoTask.Result == null");
                    return;
                }
                if (!getBillingInfoTask.Result.IsSuccessful)
                {
                    // An empty ErrorText falls back to the generic save error, so the user always
                    // sees some message.
                    var errorText = string.IsNullOrEmpty(getBillingInfoTask.Result.ErrorText) ? Resources.BillingSaveFile_Error : getBillingInfoTask.Result.ErrorText;
                    ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(errorText));
                    LogManager.MainLog.Error(errorText);
                    return;
                }

                byte[] excelData;
                // RenderBillingReport reports success through its return value and hands back the
                // bytes through the out parameter.
                if (ExcelBillingHelper.RenderBillingReport(getBillingInfoTask.Result.FullLoadCompanies, getBillingInfoTask.Result.SimpleLoadCompanies, out excelData))
                {                    
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                        {   // Рендеринг эксель отчета успешно выполнен
                            try
                            {   // Продолжаем выполнять сохранение
                                // The save dialog and file writing need the UI thread, so they run
                                // inside the posted action, which has its own error handling.
                                SaveBillingFile(excelData);
                            }
                            catch (Exception)
                            {
                                DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_Error);
                                LogManager.MainLog.Error("ScopesViewModel. CoreProcessor [ViewBilling]: SaveBillingFile(excelData)");                                
                            }
                        });
                }
                else
                {                    
                    ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(Resources.BillingSaveFile_RenderError));
                    LogManager.MainLog.Error("ScopesViewModel. CoreProcessor [ViewBilling]: RenderBillingReport(getBillingInfoTask.Result.FullLoadCompanies, getBillingInfoTask.Result.SimpleLoadCompanies, out excelData)");
                }

                return;
            }
            catch(Exception ex)
            {                
                ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(Resources.Billing_Error));
                LogManager.MainLog.Error(ex);
            }
            finally
            {
                // Reset in finally so that every path, including exceptions, unlocks
                // BillingCommand.
                _getBilling = false;
                UpdateCommands();
            }
        }

        /// <summary>
        /// Completion of a full reload. Marking the tree populated first lets later selection
        /// changes notify again. It then clears busy, reports the current selection, resets the
        /// filter, re-raises SearchText and refreshes the commands.
        /// </summary>
        private void OnScopesLoaded()
        {            
            this._isPopulated = true;

            BusyState = new ScopeTabBusyState(false);

            NotifySelectedCompanyChanged(SelectedItem);
            this.RaiseResetFilter();
            RaisePropertyChanged(() => SearchText);
            UpdateCommands();
        }
    }
}
