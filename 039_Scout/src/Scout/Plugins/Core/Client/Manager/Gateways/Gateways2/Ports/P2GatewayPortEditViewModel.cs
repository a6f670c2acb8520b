/*
 * Edits one gateway port in a dialog: the user picks a protocol and a data provider, fills in
 * their configuration panels, and can tick terminals in a scope tree. The constructor copies the
 * port's fields, picks the matching protocol and provider from the lists the model singletons
 * supply, and loads each editor's view with the saved configuration. Changing Protocol or
 * DataProvider reloads that editor with default settings. Opening or filtering the terminal list
 * requests scopes and rebuilds the tree on a background task, then publishes it on the UI thread.
 * Save and Cancel raise Completed, and the caller reads the result through GetGatewayPort.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.CoreDataProviders;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;

using Scout.Plugins.Core.Client.Manager.Properties;
namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports
{
    /// <summary>
    /// Completed carries true from Save and false from Cancel. Validity combines both configuration
    /// editors and the outcome of the last terminal-list load.
    /// </summary>
    public class P2GatewayPortEditViewModel : ViewModelBase, IDialog
    {
        #region Commands

        public DelegateCommand ShowTerminalsCommand { get; private set; }

        #endregion Commands

        #region ReadOnly Property

        /// <summary>
        /// Returns the flag passed as isAddView, so it is true while a new port is being added. The
        /// constructor uses it to unlock both editors for a new port.
        /// </summary>
        public bool IsEditEnabled { get { return _isEditView; } }

        /// <summary>
        /// Возращает true если возможно редактирование dataprovider
        /// </summary>
        public bool CanEditDataProviderConfiguration { get { return _canEditDataProvider; } }

        /// <summary>
        /// Возращает true если возможно редактирование протокола
        /// </summary>
        public bool CanEditProtocolConfiguration { get { return _canEditProtocol; } }

        #endregion ReadOnly Property

        #region Constructor

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="P2GatewayPortEditViewModel"/>.
        /// </summary>
        /// <param name="gatewayId">The gateway id.</param>
        /// <param name="gatewayPort">The gateway port.</param>
        /// <param name="isAddView">if set to <c>true</c> the port is creating now.</param>
        public P2GatewayPortEditViewModel(int gatewayId, P2GatewayPortViewModel gatewayPort, bool isAddView)
        {
            _sirfProtocolId = new Guid("081c61c3-fd03-4bed-962b-a7fb3f15ca6c");

            _socketDataProviderId = new Guid("3a5b931b-9478-4cb8-bf70-21bff336d231");

            _isEditView = isAddView;

            // Example: an existing port on a core protocol gets _canEditProtocol false, while a
            // new port on the same protocol gets true.
            _canEditProtocol = IsProtocolEditable(gatewayPort.Protocol) || IsEditEnabled;
            _canEditDataProvider = IsDataProviderEditable(gatewayPort.DataProvider) || IsEditEnabled;

            #region Commands

            _saveCommand = new DelegateCommand(this.OnSave, this.CanSave);
            _cancelCommand = new DelegateCommand(this.OnCancel);
            this.ShowTerminalsCommand = new DelegateCommand(this.OnShowTerminals);

            #endregion Commands

            var protocolModel = DeviceDataProtocolModel.Instance;
            // If a model singleton is null, the list is empty, Protocol and DataProvider start as
            // null, and no configuration view is loaded.
            _protocols = protocolModel?.GetProtocols() ?? new DeviceDataProtocolViewModel[0];

            var dataProviderModel = DeviceDataProviderModel.Instance;
            _dataProviders = dataProviderModel?.GetDataProviders() ?? new DeviceDataProviderViewModel[0];

            HeaderSettings = new DialogHeaderSettings(Resources.TerminalsGatewayInstanceMainViewModel_PortSettings);
            // GetAllFooterButtons reads SaveCommand and CancelCommand when it is evaluated here,
            // so both commands must already exist.
            FooterSettings = new DialogFooterSettings(GetAllFooterButtons);

            // Seeds the selection with the port's assigned terminals. A null array gives an empty
            // set, and duplicate ids collapse.
            _allTerminalIds = new HashSet<int>(gatewayPort.AssignedTerminals ?? new int[0]);
            PortId = gatewayPort.PortId;
            Name = gatewayPort.PortName;
            Description = gatewayPort.Description;

            _gatewayId = gatewayId;

            // If the port's protocol id is not in the list, the first available entry is selected.
            // An empty list leaves the selection null. The provider line below works the same way.
            _protocol = _protocols.FirstOrDefault(p => p?.ProtocolId == gatewayPort.Protocol) ?? _protocols.FirstOrDefault();
            _dataProvider = _dataProviders.FirstOrDefault(p => p?.DataProviderId == gatewayPort.DataProvider) ?? _dataProviders.FirstOrDefault();

            // The fields were set directly instead of through the setters, so the port's saved
            // configurations are loaded here rather than defaults, and no terminal refresh starts.
            var dataProvider = DataProvider;
            if (dataProvider != null)
                LoadDataProviderView(dataProvider, gatewayPort.DataProviderConfiguration);

            var protocol = Protocol;
            if (protocol != null)
                LoadProtocolView(protocol, gatewayPort.ProtocolConfiguration);

            // The tree stays empty and hidden until OnShowTerminals runs. Until then,
            // GetGatewayPort returns _allTerminalIds.
            Terminals = new ObservableCollection<CheckableTreeItem>();
            _treeTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            TerminalTreeVisibility = Visibility.Hidden;
            TerminalButtonVisibility = Visibility.Visible;
        }

        #endregion Constructor

        #region Editable

        private bool IsProtocolEditable(Guid protocolId)
        {
            // Core protocols and the protocol with the fixed id are locked for existing ports.
            return !(ScoutProtocols.IsCoreScoutProtocol(protocolId) || protocolId == _sirfProtocolId);
        }

        private bool IsDataProviderEditable(Guid dataProviderId)
        {
            // The two socket providers are locked for existing ports.
            return !(dataProviderId == ScoutDataProviders.ScoutSocket || dataProviderId == _socketDataProviderId);
        }

        #endregion Editable

        #region Name

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        #endregion Name

        #region Protocol

        public DeviceDataProtocolViewModel Protocol
        {
            get { return _protocol; }
            set
            {
                // Reselecting the same instance returns early, which keeps the edits in the
                // current configuration panel.
                if (_protocol == value)
                    return;
                _protocol = value;
                RaisePropertyChanged(nameof(Protocol));

                // Passing null makes the editor build a default configuration, so anything typed
                // into the previous protocol panel is dropped.
                LoadProtocolView(value, null);

                // The terminal list depends on the protocol, so it is reloaded only while the tree
                // is shown. Otherwise it loads when the show button is pressed.
                if (value != null && TerminalTreeVisibility == Visibility.Visible)
                    RefreshTerminalList(value);
            }
        }

        public IEnumerable<DeviceDataProtocolViewModel> AvailableProtocols { get { return _protocols; } }

        public FrameworkElement ProtocolConfigurationView
        {
            get { return _protocolConfigurationView; }
            private set
            {
                _protocolConfigurationView = value;
                RaisePropertyChanged(nameof(ProtocolConfigurationView));
            }
        }

        #endregion Protocol

        #region DataProvider

        public DeviceDataProviderViewModel DataProvider
        {
            get { return _dataProvider; }
            set
            {
                if (_dataProvider == value)
                    return;
                _dataProvider = value;
                RaisePropertyChanged(nameof(DataProvider));
                // Loads the new provider's default configuration, replacing the previous panel.
                LoadDataProviderView(value, null);
            }
        }

        public IEnumerable<DeviceDataProviderViewModel> AvailableDataProviders { get { return _dataProviders; } }

        public FrameworkElement DataProviderConfigurationView
        {
            get { return _dataProviderConfigurationView; }
            private set
            {
                _dataProviderConfigurationView = value;
                RaisePropertyChanged(nameof(DataProviderConfigurationView));
            }
        }

        #endregion DataProvider

        #region Terminals

        public Visibility TerminalTreeVisibility
        {
            get
            {
                return _terminalTreeVisibility;
            }
            set
            {
                _terminalTreeVisibility = value;
                RaisePropertyChanged(nameof(TerminalTreeVisibility));
            }
        }

        public Visibility TerminalButtonVisibility
        {
            get
            {
                return _terminalButtonVisibility;
            }
            set
            {
                _terminalButtonVisibility = value;
                RaisePropertyChanged(nameof(TerminalButtonVisibility));
            }
        }

        public ObservableCollection<CheckableTreeItem> Terminals
        {
            get { return _terminals; }
            // The private setter raises no change notification. LoadScopeList raises it after
            // assigning the new tree.
            private set { _terminals = value; }
        }

        public bool ShowAllTerminals
        {
            get { return _showAllTerminals; }
            set
            {
                _showAllTerminals = value;
                // Takes a snapshot of the terminals checked in the current tree before rebuilding,
                // so ticks survive the filter switch. If no tree has been loaded yet,
                // _treeTerminals is empty and the set becomes empty.
                _allTerminalIds = new HashSet<int>(_treeTerminals.Where(pair => pair.Value?.IsChecked == true && pair.Value.Data is TerminalPreviewDto).Select(pair => ((TerminalPreviewDto)pair.Value.Data).TerminalId));
                if (Protocol != null)
                    RefreshTerminalList(Protocol);
                RaisePropertyChanged(nameof(ShowAllTerminals));
            }
        }

        /// <summary>
        /// Holds the count before the ShowAllTerminals filter. Setting it raises no notification.
        /// </summary>
        public int TotalTerminalsNumber
        {
            get { return _totalTerminals; }
            set
            {
                _totalTerminals = value;
            }
        }

        public bool IsTerminalListUpdating
        {
            get { return _isTerminalListUpdating; }
            set
            {
                _isTerminalListUpdating = value;
                RaisePropertyChanged(nameof(IsTerminalListUpdating));
            }
        }

        /// <summary>
        /// Swaps the button for the tree, and only then refreshes. From this point GetGatewayPort
        /// reads the tree's check boxes instead of _allTerminalIds.
        /// </summary>
        private void OnShowTerminals()
        {
            TerminalTreeVisibility = Visibility.Visible;
            TerminalButtonVisibility = Visibility.Hidden;
            var protocol = _protocol;
            if (protocol != null)
                RefreshTerminalList(protocol);
        }

        #endregion Terminals

        #region Public

        /// <summary>
        /// Получает данные текущего запроса
        /// </summary>
        public P2GatewayPortViewModel GetGatewayPort()
        {
            // Returns null when the protocol or provider is missing, when no provider editor is
            // registered, or on any exception, which is logged. A missing protocol editor still
            // yields a port, with a null protocol configuration.
            try
            {
                var dataProviderViewInfo = _dataProviderViewInfo;
                var protocolViewInfo = _protocolViewInfo;
                var dataProvider = DataProvider;
                var protocol = Protocol;

                if (dataProvider != null && protocol != null)
                {
                    var dataProviderId = dataProvider.DataProviderId;
                    var protocolId = protocol.ProtocolId;

                    var protocolEditor = DeviceDataProtocolViewController.Instance?.GetConfigurationEditor(protocolId);
                    var dataProviderEditor = DeviceDataProviderViewController.Instance?.GetConfigurationEditor(dataProviderId);

                    if (dataProviderEditor != null)
                    {
                        var dataProviderConfig = dataProviderEditor.GetEditedConfiguration(dataProviderViewInfo);
                        var protocolConfig = protocolEditor?.GetEditedConfiguration(protocolViewInfo);

                        List<int> terminalIds = new List<int>();
                        // While the tree is visible, the ticked terminal items are the source.
                        // Scope items are skipped because their Data is not a TerminalPreviewDto.
                        if (TerminalTreeVisibility == Visibility.Visible)
                        {
                            foreach (var pair in _treeTerminals)
                            {
                                if (pair.Value?.IsChecked == true)
                                {
                                    var terminalPreview = pair.Value.Data as TerminalPreviewDto;
                                    if (terminalPreview != null)
                                        terminalIds.Add(terminalPreview.TerminalId);
                                }
                            }
                        }
                        else
                        {
                            // While the tree is hidden, the ids come from the constructor seed or
                            // from the last ShowAllTerminals snapshot.
                            terminalIds = _allTerminalIds.ToList();
                        }

                        var request = new P2GatewayPortViewModel(terminalIds, PortId, _gatewayId, Name, Description,
                           dataProviderId, protocol.ProtocolId, dataProviderConfig, protocolConfig);

                        return request;
                    }
                }
                return null;
            }
            catch (Exception exc)
            {
                LogManager.ExceptionLog?.ErrorException(exc);
                return null;
            }
        }

        #endregion Public

        #region Private

        private readonly bool _isEditView;

        private DelegateCommand _saveCommand;

        private DelegateCommand _cancelCommand;

        private string _name;

        private string _description;

        /// <summary>
        /// Представление интерфейса для провайдера
        /// </summary>
        private FrameworkElement _dataProviderConfigurationView;

        /// <summary>
        /// Представление интерфейса для протокола
        /// </summary>
        private FrameworkElement _protocolConfigurationView;

        /// <summary>
        /// Идентификаторы выбранных терминалов
        /// </summary>
        private HashSet<int> _allTerminalIds;

        /// <summary>
        /// Идентификатор шлюза
        /// </summary>
        private readonly int _gatewayId;

        /// <summary>
        /// Уникальный идентификатор текущего изменяемого порта
        /// </summary>
        private readonly int PortId;

        /// <summary>
        /// Параметры провайдера данных для порта шлюза
        /// </summary>
        private DeviceDataProviderViewInfo _dataProviderViewInfo;

        /// <summary>
        /// Параметры протокола для порта шлюза
        /// </summary>
        private DeviceDataProtocolViewInfo _protocolViewInfo;

        /// <summary>
        /// Доступные протоколы
        /// </summary>
        private readonly IEnumerable<DeviceDataProtocolViewModel> _protocols;

        /// <summary>
        /// Доступные провайдеры данных
        /// </summary>
        private readonly IEnumerable<DeviceDataProviderViewModel> _dataProviders;

        /// <summary>
        /// Выбранный протокол
        /// </summary>
        private DeviceDataProtocolViewModel _protocol;

        /// <summary>
        /// Выбранный провайдер данных
        /// </summary>
        private DeviceDataProviderViewModel _dataProvider;

        private readonly Guid _sirfProtocolId;

        private readonly Guid _socketDataProviderId;

        private readonly bool _canEditProtocol;

        private readonly bool _canEditDataProvider;

        /// <summary>
        /// Выбранные терминалы порта шлюза
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _terminals;

        /// <summary>
        /// All terminal tree
        /// </summary>
        private Dictionary<DeviceId, CheckableTreeItem> _treeTerminals;

        /// <summary>
        /// Видимость всех доступных терминалов.
        /// </summary>
        private bool _showAllTerminals = true;

        private int _totalTerminals;

        private bool _isTerminalListUpdating;

        /// <summary>
        /// Volatile because the background refresh task writes it and CanSave reads it on the UI
        /// thread. It starts true, so a port whose tree is never opened can be saved.
        /// </summary>
        private volatile bool _isTerminalListValid = true;

        private Visibility _terminalTreeVisibility;
        private Visibility _terminalButtonVisibility;


        #endregion Private

        #region IDialog

        public DelegateCommand SaveCommand { get { return _saveCommand; } }

        public DelegateCommand CancelCommand { get { return _cancelCommand; } }

        #endregion IDialog;

        #region Private

        /// <summary>
        /// Выполняет операцию сохранения настроек
        /// </summary>
        private void OnSave()
        {
            // Copying the delegate before the null check keeps a concurrent unsubscribe from
            // leaving a null handler to call.
            var handler = this.Completed;

            if (handler != null)
                handler(this, new DialogResultEventArgs(true));
        }

        /// <summary>
        /// Возвращает true, если сохранение возможно
        /// </summary>
        /// <returns></returns>
        private bool CanSave()
        {
            // Saving is blocked while a terminal refresh is running, so the tree that
            // GetGatewayPort reads cannot be replaced mid-read.
            return IsValid && !IsTerminalListUpdating;
        }


        /// <summary>
        /// Выполняет отмену настроек
        /// </summary>
        private void OnCancel()
        {
            var handler = this.Completed;

            if (handler != null)
                handler(this, new DialogResultEventArgs(false));
        }

        /// <summary>
        /// Обновляет состояние комманд
        /// </summary>
        private void UpdateCommands()
        {
            _saveCommand.RaiseCanExecuteChanged();
            _cancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Выполняет проверку текущего состояния формы. Возращает <code>true</code> если ошибок нет.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // An empty name passes; only null fails. The terminals fail while the last
                // terminal list could not be loaded.
                var isInputDataValid = this.Name != null &&
                                       this.IsDataProviderConfigurationValid() &&
                                       this.IsProtocolConfigurationValid() &&
                                       this.IsTerminalsConfigurationValid();

                return isInputDataValid;
            }
        }

        /// <summary>
        /// Выполняет проверку корректности ведённых данных в <see cref="_dataProviderViewInfo"/>
        /// </summary>
        /// <returns></returns>
        private bool IsDataProviderConfigurationValid()
        {
            // When no editor view or view model is loaded, the provider part counts as valid. This
            // is the case after a load failure too.
            var dataProviderViewInfo = _dataProviderViewInfo;

            return dataProviderViewInfo == null || dataProviderViewInfo.ViewModel == null ||
                   dataProviderViewInfo.ViewModel.IsValid;
        }

        /// <summary>
        /// Выполняет проверку корректности ведённых данных в <see cref="_protocolViewInfo"/>
        /// </summary>
        /// <returns></returns>
        private bool IsProtocolConfigurationValid()
        {
            var protocolViewInfo = _protocolViewInfo;

            return protocolViewInfo == null || protocolViewInfo.ViewModel == null ||
                   protocolViewInfo.ViewModel.IsValid;
        }

        /// <summary>
        /// Set false when the last terminal load returned null or threw. Set true only after a
        /// rebuilt tree reaches the UI thread.
        /// </summary>
        private bool IsTerminalsConfigurationValid()
        {
            return _isTerminalListValid;
        }

        #endregion Private

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }

        #endregion IDialog

        /// <summary>
        /// Marks the dialog busy and disables Save before the asynchronous scope request.
        /// LoadScopeList clears both flags in its finally block.
        /// </summary>
        private void RefreshTerminalList(DeviceDataProtocolViewModel protocol)
        {
            IsBusy = true;
            IsTerminalListUpdating = true;
            _saveCommand.RaiseCanExecuteChanged();

            // The protocol id is captured now, so a later protocol change does not alter this
            // request. A null response reaches LoadScopeList as null scopes.
            ScopesModel.Instance.RequestGetAvailableScopes(_ => LoadScopeList(protocol.ProtocolId, _?.Scopes));
        }
        /// <summary>
        /// Used only when ShowAllTerminals is false: keeps the terminals in the selected set and
        /// drops null entries.
        /// </summary>
        private bool TermialFilter(TerminalPreviewDto p)
        {
            return p != null && _allTerminalIds.Contains(p.TerminalId);
        }
        private void LoadScopeList(Guid protocolId, ScopeDto[] scopes)
        {
            // Builds the tree off the UI thread. Only the final assignment to Terminals is
            // marshalled back.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // With no scopes, the tree shows only the default root item. Terminals still
                    // enter _treeTerminals but appear under no scope.
                    scopes = scopes ?? new ScopeDto[0];

                    var terminals = TerminalsModel.Instance?.GetProtocolAvailableTerminals(protocolId);
                    if (terminals == null)
                    {
                        // A null terminal list leaves the previous tree and _treeTerminals as they
                        // were and blocks saving. The finally block still clears the busy flags.
                        _isTerminalListValid = false;
                        IsValid = false;
                        return;
                    }

                    TotalTerminalsNumber = terminals.Length;

                    // Filtering happens after TotalTerminalsNumber is set. Example: 40 terminals
                    // with 3 selected gives a total of 40 and a tree of 3.
                    if (!ShowAllTerminals)
                    {
                        terminals = terminals.Where(TermialFilter).ToArray();
                    }

                    var treeTerminals = new Dictionary<DeviceId, CheckableTreeItem>();
                    Dictionary<int, CheckableTreeItem> treescopes = new Dictionary<int, CheckableTreeItem>();
                    ObservableCollection<CheckableTreeItem> terminalsTree;
                    // Default root, kept only if no scope has a null ParentId.
                    CheckableTreeItem rootScope = new CheckableTreeItem(Scout.CoreLicenses.Client.Properties.Resources.BasicBindingConfigurationView_RootItemName, null, false) { IsExpanded = true };

                    foreach (var scope in scopes)
                    {
                        if (scope != null)
                        {
                            treescopes[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        }
                    }

                    // The first pass created an item for every scope id, so parents can be looked
                    // up here in any order. A later duplicate ScopeId overwrites the earlier item.
                    foreach (var scope in scopes)
                    {
                        if (scope != null)
                        {
                            if (scope.ParentId == null)
                            {
                                // A scope without a parent becomes the single root item. If
                                // several have none, the last one wins.
                                rootScope = treescopes[scope.ScopeId];
                                continue;
                            }
                            if (!treescopes.TryGetValue(scope.ScopeId, out CheckableTreeItem treeItem))
                                continue;
                            // Scopes whose parent id is not in the list stay detached and never
                            // appear in the tree.
                            if (!treescopes.TryGetValue(scope.ParentId.GetValueOrDefault(), out CheckableTreeItem parentItem))
                                continue;
                            parentItem.Items.Add(treeItem);
                        }
                    }
                    // Null terminals are skipped, and the rest are ordered by serial id so the
                    // tree lists them in that order within each scope.
                    foreach (var terminal in terminals.Where(terminal => terminal != null).OrderBy(terminal => terminal.DeviceId.SerialId))
                    {
                        string deviceTypeTitle = DeviceTypeModel.Instance?.GetDeviceTypeTitle(terminal.DeviceId.DeviceType);


                        // Label example: serial 1234 gives "[1234] " followed by the device-type
                        // title, or just "[1234] " when the title is null. The check state
                        // restores the current selection.
                        var terminalTreeItem = new CheckableTreeItem($"[{terminal.DeviceId.SerialId}] {deviceTypeTitle}", terminal, false)
                        { IsChecked = _allTerminalIds.Contains(terminal.TerminalId) };
                        var scopesIds = terminal.ScopesId ?? new int[0];
                        // A terminal with several scope ids is attached, as one shared item, under
                        // each known scope except id 1. A terminal with exactly one scope id goes
                        // under that scope if it exists, with no exception for 1.
                        if (scopesIds.Length > 1)
                        {
                            foreach (var scopesId in scopesIds)
                            {
                                if (scopesId != 1 && treescopes.TryGetValue(scopesId, out CheckableTreeItem item))
                                {
                                    item.Items.Add(terminalTreeItem);
                                }
                            }

                        }
                        else if (scopesIds.Length != 0 && treescopes.TryGetValue(scopesIds[0], out CheckableTreeItem item))
                        {
                            item.Items.Add(terminalTreeItem);
                        }
                        // Every terminal is indexed by DeviceId even when no scope item holds it.
                        // A repeated DeviceId keeps the last item.
                        treeTerminals[terminal.DeviceId] = terminalTreeItem;

                    }

                    // Runs after terminals are attached, so only scopes left without terminals or
                    // child scopes are pruned.
                    RemovedEmptyScopes(treescopes);

                    terminalsTree = new ObservableCollection<CheckableTreeItem>() { rootScope };

                    // Replaced on the worker thread before the UI-thread assignment of Terminals,
                    // so GetGatewayPort and ShowAllTerminals read the new items.
                    _treeTerminals = treeTerminals;

                    // The ObservableCollection bound to the view is assigned on the UI thread.
                    // Validity is restored only after that.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        Terminals = terminalsTree;
                        RaisePropertyChanged(nameof(Terminals));

                        _isTerminalListValid = true;
                        IsValid = true;
                    });
                }
                catch (Exception exc)
                {
                    // Any failure while building marks the terminal list invalid, which keeps Save
                    // disabled until a later refresh succeeds.
                    LogManager.ExceptionLog?.ErrorException(exc);
                    _isTerminalListValid = false;
                    IsValid = false;
                }
                finally
                {
                    // Runs for success, null list and exception alike, so the busy state is always
                    // cleared. It can run before the queued UI-thread assignment.
                    IsBusy = false;
                    IsTerminalListUpdating = false;
                    _saveCommand.RaiseCanExecuteChanged();
                }
            });
        }

        /// <summary>
        /// Repeats passes over every scope item, detaching items that have no children but are
        /// still listed under a parent.
        /// </summary>
        private static void RemovedEmptyScopes(Dictionary<int, CheckableTreeItem> scopes)
        {
            var scopeItems = new List<CheckableTreeItem>(scopes.Count);
            foreach (var pair in scopes)
            {
                scopeItems.Add(pair.Value);
            }


            // A pass that removes anything triggers another, so a scope emptied by losing its last
            // child scope is pruned later. The loop ends when a pass finds no empty item that
            // still lists a parent.
            bool removed;
            do
            {
                removed = false;
                foreach (var scopeItem in scopeItems)
                    if (scopeItem?.Items.Count == 0 && scopeItem.Parents.Count != 0)
                    {
                        foreach (var parent in scopeItem.Parents.ToArray())
                        {
                            parent?.Items.Remove(scopeItem);
                        }
                        
                        removed = true;
                    }
            }
            while (removed);
        }

        /// <summary>
        /// Загружает представление интерфейсов провайдера и (или) протокола.
        /// </summary>
        /// <param name="dataProviderViewModel">Провайдер данных</param>
        /// <param name="configuration">Конфигурация провайдера данных</param>
        private void LoadDataProviderView(DeviceDataProviderViewModel dataProviderViewModel, IDeviceDataProviderConfiguration configuration)
        {
            try
            {
                // Detaches the handler from the outgoing editor's view model, so a replaced editor
                // can no longer raise validity changes here.
                var dataProviderViewInfo = _dataProviderViewInfo;

                if (dataProviderViewInfo != null)
                {
                    var viewModel = dataProviderViewInfo.ViewModel;

                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    }
                }

                // A null provider, a missing controller singleton, or an unregistered editor all
                // fall through to clearing the view.
                var dataProviderController = dataProviderViewModel == null ? null : DeviceDataProviderViewController.Instance?.GetConfigurationEditor(dataProviderViewModel.DataProviderId);

                if (dataProviderController != null)
                {
                    // панель конфигурации первоначально содержит параметры по умолчанию
                    configuration = configuration ?? dataProviderController.CreateDefaultConfiguration();

                    // A null configuration was replaced by the editor's defaults just above, so
                    // GetEditView always receives one.
                    var dataProviderViewResult = dataProviderController.GetEditView(configuration);

                    if (dataProviderViewResult != null)
                    {
                        _dataProviderViewInfo = dataProviderViewResult;
                        DataProviderConfigurationView = dataProviderViewResult.View;

                        var viewModel = dataProviderViewResult.ViewModel;

                        if (viewModel != null)
                        {
                            viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                            // Removing the handler before adding it keeps one subscription even if
                            // the editor returns the same view model instance again.
                            viewModel.PropertyChanged += ViewModel_PropertyChanged;
                        }
                    }
                    else
                    {
                        // Clearing the info makes IsDataProviderConfigurationValid treat the
                        // provider part as valid.
                        _dataProviderViewInfo = null;
                        DataProviderConfigurationView = null;
                    }
                }
                else
                {
                    _dataProviderViewInfo = null;
                    DataProviderConfigurationView = null;
                }
            }
            catch (Exception exc)
            {
                LogManager.ExceptionLog?.ErrorException(exc);
                _dataProviderViewInfo = null;
                DataProviderConfigurationView = null;
            }

            // Runs on every path, including failure, so the commands re-evaluate CanSave against
            // the new editor.
            UpdateCommands();
        }

        /// <summary>
        /// Загружает представление интерфейсов провайдера и (или) протокола.
        /// </summary>
        /// <param name="protocolViewModel">Протокол</param>
        /// <param name="configuration">Конфигурация протокола</param>
        private void LoadProtocolView(DeviceDataProtocolViewModel protocolViewModel, IDeviceDataProtocolConfiguration configuration)
        {
            try
            {
                // Same sequence as LoadDataProviderView, applied to the protocol editor and
                // _protocolViewInfo.
                var protocolViewInfo = _protocolViewInfo;

                if (protocolViewInfo != null)
                {
                    var viewModel = protocolViewInfo.ViewModel;

                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    }
                }

                var protocolController = (protocolViewModel == null) ? null : DeviceDataProtocolViewController.Instance?.GetConfigurationEditor(protocolViewModel.ProtocolId);

                if (protocolController != null)
                {
                    // панель конфигурации первоначально содержит параметры по умолчанию
                    configuration = configuration ?? protocolController.CreateDefaultConfiguration();

                    var protocolViewResult = protocolController.GetEditView(configuration);

                    if (protocolViewResult != null)
                    {
                        _protocolViewInfo = protocolViewResult;
                        ProtocolConfigurationView = protocolViewResult.View;

                        var viewModel = protocolViewResult.ViewModel;

                        if (viewModel != null)
                        {
                            viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                            viewModel.PropertyChanged += ViewModel_PropertyChanged;
                        }
                    }
                    else
                    {
                        _protocolViewInfo = null;
                        ProtocolConfigurationView = null;
                    }
                }
                else
                {
                    _protocolViewInfo = null;
                    ProtocolConfigurationView = null;
                }
            }
            catch (Exception exc)
            {
                LogManager.ExceptionLog?.ErrorException(exc);
                _protocolViewInfo = null;
                ProtocolConfigurationView = null;
            }

            UpdateCommands();
        }

        /// <summary>
        /// Реакция на изменение конфигурации провайдера данных или протокола.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards validity changes from either nested editor, so the dialog's IsValid and the
            // Save button follow what the user types in the panels.
            if (e?.PropertyName == nameof(ViewModelBase.IsValid))
            {
                RaisePropertyChanged(nameof(ViewModelBase.IsValid));
                _saveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Creates a new array on each read. The constructor reads it once, after both commands
        /// exist.
        /// </summary>
        private IEnumerable<DialogButton> GetAllFooterButtons => new[]
        {
            DialogButton.CreateOkButton(this.SaveCommand),
            DialogButton.CreateCancelButton(this.CancelCommand)
        };
    }
}
