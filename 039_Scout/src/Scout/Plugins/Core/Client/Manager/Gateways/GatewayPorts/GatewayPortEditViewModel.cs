/*
 * Edits one gateway port in a dialog: it picks a terminal protocol and a device data provider from
 * the singleton model lists, hosts each one's configuration editor view, and builds a checkable
 * tree of scopes and terminals on a background task. The constructor seeds all of this from the
 * given GatewayPortViewModel. Changing Protocol or DataProvider swaps in a fresh editor, and
 * changing Protocol also rebuilds the tree. The editor view infos and the device-to-item map are
 * shared state: IsValid reads the view infos, and GetGatewayPort reads both to assemble a new
 * port. Save stays disabled until every validity check passes, and it then raises Completed with
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts
{
    public class GatewayPortEditViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Device ids already bound to the port, copied from the constructor argument; duplicates
        /// collapse in the set. A terminal item is pre-checked when its id is in this set.
        /// </summary>
        private readonly HashSet<DeviceId> _assignedDevices;
        
        /// <summary>
        /// Carried unchanged into the port built by GetGatewayPort, so the result keeps the edited
        /// port's identity.
        /// </summary>
        private readonly Guid _portId;
        private GatewayPortStateViewModel _portState;
        private DeviceDataProtocolViewModel _protocol;
        private readonly IEnumerable<DeviceDataProtocolViewModel> _protocols;
        private FrameworkElement _protocolConfigurationView;

        private DeviceDataProviderViewModel _dataProvider;
        private readonly IEnumerable<DeviceDataProviderViewModel> _dataProviders;
        private FrameworkElement _dataProviderConfigurationView;

        /// <summary>
        /// Editor view infos returned by the configuration editors. Null when there is no editor or
        /// view, and IsValid treats null as valid.
        /// </summary>
        private DeviceDataProviderViewInfo _dataProviderViewInfo;
        private DeviceDataProtocolViewInfo _protocolViewInfo;

        private ObservableCollection<CheckableTreeItem> _terminals;
        /// <summary>
        /// Maps each terminal's DeviceId to its tree item. Every tree build replaces it wholesale,
        /// and GetGatewayPort reads the checked state from it, including terminals that ended up
        /// under no scope.
        /// </summary>
        private Dictionary<DeviceId, CheckableTreeItem> _terminalsTreeDictionary;
        /// <summary>
        /// Volatile because the background tree build writes it while IsValid reads it on the UI
        /// thread. It starts true so that Save is not blocked before the first build finishes.
        /// </summary>
        private volatile bool _areTerminalsValid = true;

        #region Constructors

        /// <exception cref="ArgumentNullException"><paramref name="gatewayPort" /> is <see langword="null" />.</exception>
        public GatewayPortEditViewModel(GatewayPortViewModel gatewayPort)
        {
            // Fails fast, since every later step reads fields of gatewayPort.
            if (gatewayPort == null) throw new ArgumentNullException("gatewayPort");

            // The commands must exist before the footer buttons and the Update*Editor calls below,
            // because both dereference SaveCommand and CancelCommand. Moving these lines later
            // would throw NullReferenceException.
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);

            // A null result from a model becomes an empty array so FirstOrDefault works. With an
            // empty list the selection stays null and no editor is shown.
            _protocols = DeviceDataProtocolModel.Instance.GetProtocols() ?? new DeviceDataProtocolViewModel[0];
            _dataProviders = DeviceDataProviderModel.Instance.GetDataProviders() ?? new DeviceDataProviderViewModel[0];

            HeaderSettings = new DialogHeaderSettings(Resources.TerminalsGatewayInstanceMainViewModel_PortSettings);
            FooterSettings = new DialogFooterSettings(CreateFooterButtons());

            _assignedDevices = new HashSet<DeviceId>();
            // A null or empty array leaves the set empty, so no terminal starts checked.
            var assignedDevices = gatewayPort.AssignedDevices;
            if (assignedDevices != null && assignedDevices.Length > 0)
            {
                foreach (var assignedDevice in assignedDevices)
                {
                    _assignedDevices.Add(assignedDevice);
                }
            }

            // The protocol and data provider below fall back to the first available entry when the
            // stored id matches none. For example, an unknown protocol id with the list [P1, P2]
            // selects P1.
            _portId = gatewayPort.PortId;

            //Инициализация протокола работы с терминалами.
            _protocol = _protocols.FirstOrDefault(p => p.ProtocolId == gatewayPort.Protocol) ?? _protocols.FirstOrDefault();

            //Инициализация провайдера данных с устройств.
            _dataProvider = _dataProviders.FirstOrDefault(p => p.DataProviderId == gatewayPort.DataProvider) ?? _dataProviders.FirstOrDefault();

            //Конфигурации протокола работы с терминалами и провайдера данных.
            UpdateDataProviderEditor(_dataProvider, gatewayPort.DataProviderConfiguration);
            // The editors get the port's stored configurations here. The property setters pass
            // null instead, which makes the editors create default configurations.
            UpdateProtocolEditor(_protocol, gatewayPort.ProtocolConfiguration);
            //Конфигурация дерева устройств.
            LoadTerminalsTree(_protocol);

            //Состояние порта.
            PortState = gatewayPort.PortState;

            // The bound tree and lookup start empty; each completed build replaces both with new
            // instances.
            _terminals = new ObservableCollection<CheckableTreeItem>();
            _terminalsTreeDictionary = new Dictionary<DeviceId, CheckableTreeItem>();
        }

        #endregion

        /// <summary>
        /// Raises a change on every set, even when the value is the same. The value is copied into
        /// the result of GetGatewayPort.
        /// </summary>
        public GatewayPortStateViewModel PortState
        {
            get { return _portState; }
            set
            {
                _portState = value;
                RaisePropertyChanged("PortState");
            }
        }

        /// <summary>
        /// Picking the same instance again does nothing, so an edited configuration is not lost. A
        /// real change rebuilds the editor with a default configuration and reloads the terminals
        /// available for the new protocol.
        /// </summary>
        public DeviceDataProtocolViewModel Protocol
        {
            get { return _protocol; }
            set
            {
                if (_protocol == value) return;
                _protocol = value;
                RaisePropertyChanged("Protocol");

                UpdateProtocolEditor(value, null);
                LoadTerminalsTree(value);
            }
        }

        public IEnumerable<DeviceDataProtocolViewModel> AvailableProtocols
        {
            get { return _protocols; }
        }

        public FrameworkElement ProtocolConfigurationView
        {
            get { return _protocolConfigurationView; }
            private set
            {
                _protocolConfigurationView = value;
                RaisePropertyChanged("ProtocolConfigurationView");
            }
        }

        /// <summary>
        /// Same pattern as Protocol, but the terminal tree is not reloaded because it depends only
        /// on the protocol.
        /// </summary>
        public DeviceDataProviderViewModel DataProvider
        {
            get { return _dataProvider; }
            set
            {
                if (_dataProvider == value) return;
                _dataProvider = value;
                RaisePropertyChanged("DataProvider");

                UpdateDataProviderEditor(value, null);
            }
        }

        public IEnumerable<DeviceDataProviderViewModel> AvailableDataProviders
        {
            get { return _dataProviders; }
        }

        public FrameworkElement DataProviderConfigurationView
        {
            get { return _dataProviderConfigurationView; }
            private set
            {
                _dataProviderConfigurationView = value;
                RaisePropertyChanged("DataProviderConfigurationView");
            }
        }


        public ObservableCollection<CheckableTreeItem> Terminals
        {
            get { return _terminals; }
            private set
            {
                _terminals = value;
                RaisePropertyChanged("Terminals");
            }
        }

        /// <summary>
        /// Snapshots the fields into locals, looks up both configuration editors and asks them for
        /// the edited configurations. It returns null when either selection is missing, when there
        /// is no data provider editor, or when any step throws (the exception is logged). A missing
        /// protocol editor only makes the protocol configuration null.
        /// </summary>
        public GatewayPortViewModel GetGatewayPort()
        {
            try
            {
                var dataProviderViewInfo = _dataProviderViewInfo;
                var protocolViewInfo = _protocolViewInfo;
                var dataProvider = DataProvider;
                var protocol = Protocol;

                if (dataProvider != null && protocol != null)
                {
                    var protocolId = dataProvider.DataProviderId;
                    var dataProviderId = protocol.ProtocolId;

                    IDeviceDataProtocolEditor protocolEditor = DeviceDataProtocolViewController.Instance.GetConfigurationEditor(dataProviderId);
                    IDeviceDataProviderEditor dataProviderEditor = DeviceDataProviderViewController.Instance.GetConfigurationEditor(protocolId);


                    if (dataProviderEditor != null)
                    {
                        var dataProviderConfiguration = dataProviderEditor.GetEditedConfiguration(dataProviderViewInfo);
                        var protocolConfiguration = protocolEditor != null ? protocolEditor.GetEditedConfiguration(protocolViewInfo) : null;
                        List<DeviceId> selectedTerminals = new List<DeviceId>();
                        foreach (KeyValuePair<DeviceId, CheckableTreeItem> node in _terminalsTreeDictionary)
                        {
                            // IsChecked is a nullable bool, so only true counts; false and
                            // indeterminate items are skipped.
                            if (node.Value.IsChecked != null && node.Value.IsChecked.HasValue && node.Value.IsChecked.Value == true)
                            {
                                // Scope items carry ScopeDto as their Data, so this cast keeps
                                // only terminals.
                                TerminalPreviewDto terminal = node.Value.Data as TerminalPreviewDto;
                                if (terminal != null)
                                {
                                    selectedTerminals.Add(terminal.DeviceId);
                                }
                            }
                        }

                        // PortState is not part of the editors' output, so it is copied from this
                        // dialog.
                        return new GatewayPortViewModel(_portId, dataProviderId, protocolId, dataProviderConfiguration, protocolConfiguration, selectedTerminals.ToArray()) { PortState = PortState };
                    }
                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                return null;
            }
        }

        #region Terminals Tree

        /// <summary>
        /// Marks the dialog busy before the asynchronous scope request. BuildTerminalsTree clears
        /// the flag in its finally block, and a null scope collection in the callback passes null
        /// scopes on.
        /// </summary>
        private void LoadTerminalsTree(DeviceDataProtocolViewModel protocol)
        {
            IsBusy = true;
            ScopesModel.Instance.RequestGetAvailableScopes(collection => BuildTerminalsTree(protocol.ProtocolId, collection?.Scopes));
        }

        /// <summary>
        /// Does all of the tree building on a task, then publishes the finished collection on the
        /// UI thread. The bound Terminals collection is never modified in place; it is swapped for
        /// a new one.
        /// </summary>
        private void BuildTerminalsTree(Guid protocolId, ScopeDto[] scopes)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Missing scopes still yield a tree: there is just the placeholder root, with
                    // terminals under no scope.
                    scopes = scopes ?? new ScopeDto[0];
                    var terminals = TerminalsModel.Instance.GetProtocolAvailableTerminals(protocolId);
                    
                    // Without a terminal list the dialog is marked invalid, which disables Save.
                    // IsBusy is still cleared by the finally block.
                    if (terminals == null)
                    {
                        SetTerminalsValid(false);
                        return;
                    }
                    //Отображение терминалов в виде дерева.
                    Dictionary<DeviceId, CheckableTreeItem> devicesItems = new Dictionary<DeviceId, CheckableTreeItem>();
                    // Scope id to tree item. The first pass fills it and the second pass links
                    // items through it.
                    Dictionary<int, CheckableTreeItem> scopeIdToItemDictionary = new Dictionary<int, CheckableTreeItem>();
                    List<CheckableTreeItem> rootCheckableTreeItems = new List<CheckableTreeItem>();

                    Dictionary<int, CheckableTreeItem> assignedDevicesToRootScope = new Dictionary<int, CheckableTreeItem>();
                    List<CheckableTreeItem> unassignedTerminalsItems = new List<CheckableTreeItem>();
                    HashSet<DeviceId> selectedDevices = new HashSet<DeviceId>();
                    HashSet<DeviceId> terminalsToRemove = new HashSet<DeviceId>();
                    List<DeviceId> assignedDeviceIds = new List<DeviceId>();

                    //Корневой элемент.
                    CheckableTreeItem initialItem = new CheckableTreeItem(CoreLicenses.Client.Properties.Resources.BasicBindingConfigurationView_RootItemName, null) { IsExpanded = true };

                    //Создание элементов областей.
                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                            continue;

                        // Every scope gets two separate item instances, one in each dictionary. A
                        // repeated ScopeId overwrites the earlier entry.
                        scopeIdToItemDictionary[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        assignedDevicesToRootScope[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    }

                    //Построение дерева областей.
                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                            continue;

                        CheckableTreeItem childItem;
                        CheckableTreeItem parentItem;
                        if (!scope.ParentId.HasValue)
                        {
                            // A scope with no parent replaces the placeholder as the single
                            // displayed root; if several have no parent, the last one wins. For
                            // scopes A (no parent) and B (parent A), A becomes the root with B
                            // under it.
                            initialItem = scopeIdToItemDictionary[scope.ScopeId];
                        }
                        else if (scopeIdToItemDictionary.TryGetValue(scope.ScopeId, out childItem))
                        {
                            // A scope whose parent id is not in the list is attached nowhere and
                            // does not appear in the tree.
                            if (scopeIdToItemDictionary.TryGetValue(scope.ParentId.Value, out parentItem))
                            {
                                //Добавление связи по листьям.
                                parentItem.Items.Add(childItem);
                                if (assignedDevicesToRootScope.TryGetValue(scope.ScopeId, out childItem))
                                {
                                    if (assignedDevicesToRootScope.TryGetValue(scope.ParentId.Value, out parentItem))
                                    {
                                        //Добавление связи по листьям.
                                        parentItem.Items.Add(childItem);
                                    }
                                }
                            }
                        }
                    }

                    //Построение доерва терминалов.
                    foreach (var terminal in terminals.Where(terminal => terminal != null).OrderBy(terminal => terminal.DeviceId.SerialId))
                    {
                        if (terminal == null)
                            continue;

                        // The label is the serial followed by the device type title in
                        // parentheses, for example "1234 (Title)".
                        CheckableTreeItem terminalItem = new CheckableTreeItem(string.Format("{0} ({1})", terminal.DeviceId.SerialId, DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)), terminal)
                        {
                            IsChecked = _assignedDevices.Contains(terminal.DeviceId)
                        };

                        bool isTerminalAssigned = selectedDevices.Contains(terminal.DeviceId);
                        if (isTerminalAssigned)
                        {
                            unassignedTerminalsItems.Add(terminalItem);
                            assignedDeviceIds.Add(terminal.DeviceId);
                            terminalsToRemove.Add(terminal.DeviceId);
                        }
                        else
                        {
                            rootCheckableTreeItems.Add(terminalItem);
                        }

                        var scopeDictionary = isTerminalAssigned ? assignedDevicesToRootScope : scopeIdToItemDictionary;
                        // A null scope list is treated as empty, so the terminal is placed under
                        // no scope.
                        int[] scopesId = terminal.ScopesId ?? new int[0];

                        // With several scope ids, the same item instance is added under each known
                        // scope except id 1. With ScopesId {1, 5, 7}, it goes under 5 and 7. A
                        // single id is used as given, even if it is 1.
                        if (scopesId.Length > 1)//Есть ли у терминала области
                        {
                            foreach (var scopeId in scopesId)
                            {
                                CheckableTreeItem lastScopeItem;
                                if (scopeId != 1 && scopeDictionary.TryGetValue(scopeId, out lastScopeItem))
                                {
                                    lastScopeItem.Items.Add(terminalItem);
                                }
                            }
                        }
                        else if (scopesId.Length > 0)
                        {
                            CheckableTreeItem lastScopeItem;//Область - лист
                            // An unknown scope id leaves the terminal out of the visible tree, but
                            // it is still recorded below.
                            if (scopeDictionary.TryGetValue(scopesId[0], out lastScopeItem))
                            {
                                lastScopeItem.Items.Add(terminalItem);
                            }
                        }

                        // A repeated DeviceId replaces the earlier item in the map.
                        devicesItems[terminal.DeviceId] = terminalItem;
                    }

                    // Drops scope branches that hold no terminals before the tree is shown; the
                    // returned list is not used here.
                    RemoveEmptyScopes(scopeIdToItemDictionary);

                    var terminalsTree = new ObservableCollection<CheckableTreeItem>();
                    terminalsTree.Add(initialItem);

                    // Assigned on the worker thread, before the UI update is queued.
                    _terminalsTreeDictionary = devicesItems;

                    // Terminals is bound to the view, so it is set and the validity refreshed on
                    // the UI thread.
                    Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        Terminals = terminalsTree;
                        SetTerminalsValid(true);
                    });

                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    // Any failure while building leaves the previous tree in place and disables
                    // Save.
                    SetTerminalsValid(false);
                }
                finally
                {
                    // Runs whether the build succeeded, returned early or threw, so the busy
                    // indicator is always released.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Repeats passes until one removes nothing. Each pass detaches every childless item from
        /// all of its parents and keeps the rest for the next pass. For the chain R → S1 → S2 with
        /// no terminals: a pass removes S2, then S1 becomes empty and is removed in the same or the
        /// next pass, and a final pass finds no change. It returns the items that still have
        /// children. A root left empty stays displayed, because it has no parent to detach from.
        /// </summary>
        private List<CheckableTreeItem> RemoveEmptyScopes(Dictionary<int, CheckableTreeItem> scopeItems)
        {
            List<CheckableTreeItem> items = new List<CheckableTreeItem>(scopeItems.Count);
            foreach (KeyValuePair<int, CheckableTreeItem> x in scopeItems) { items.Add(x.Value); }
            bool hasChanged;
            List<CheckableTreeItem> newItems;
            do
            {
                hasChanged = false;
                newItems = new List<CheckableTreeItem>();
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        if (item.Items.Count == 0)
                        {
                            // One item can have several parents, since terminals and scopes may be
                            // linked more than once, so it is removed from each of them.
                            foreach (var parent in item.Parents.ToArray())
                            {
                                if (parent != null)
                                {
                                    parent.Items.Remove(item);
                                }
                            }
                            hasChanged = true;
                        }
                        else
                        {
                            newItems.Add(item);
                        }
                    }
                }
                // Removed items are not revisited, so the loop ends once no item becomes empty.
                items = newItems;
            } while (hasChanged);

            return newItems;
        }

        #endregion

        /// <summary>
        /// Subscribed to the editors' view models; forwards their IsValid changes as this dialog's
        /// own and refreshes whether Save can run.
        /// </summary>
        private void OnEditorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            if (e.PropertyName == "IsValid")
            {
                RaisePropertyChanged("IsValid");
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        private IEnumerable<DialogButton> CreateFooterButtons()
        {
            return new[]
            {
                DialogButton.CreateOkButton(SaveCommand),
                DialogButton.CreateCancelButton(CancelCommand)

            };
        }

        #region SaveCommand

        public DelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// The dialog host reacts through Completed; with no subscriber, Save and Cancel have no
        /// effect.
        /// </summary>
        private void Save()
        {
            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(true));
            }
        }

        /// <summary>
        /// Bound as CanExecute, so the OK button follows the combined validity.
        /// </summary>
        private bool CanSave()
        {
            return this.IsValid;
        }

        #endregion

        #region CancelCommand

        public DelegateCommand CancelCommand { get; private set; }

        private void Cancel()
        {
            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(false));
            }
        }

        #endregion

        #region RaiseCommandsCanExecuteChanged

        private void RaiseCommandsCanExecuteChanged()
        {
            SaveCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region IsValid

        /// <summary>
        /// All three checks must pass. A missing editor or editor view model counts as valid, while
        /// a failed terminal build makes the whole dialog invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return     IsDataProviderValid() 
                        && IsProtocolValid() 
                        && AreTerminalsValid();
            }
        }

        private bool IsDataProviderValid()
        {
            return _dataProviderViewInfo == null || _dataProviderViewInfo.ViewModel == null || _dataProviderViewInfo.ViewModel.IsValid;
        }

        private bool IsProtocolValid()
        {
            return _protocolViewInfo == null || _protocolViewInfo.ViewModel == null || _protocolViewInfo.ViewModel.IsValid;
        }

        private bool AreTerminalsValid()
        {
            return _areTerminalsValid;
        }

        /// <summary>
        /// The flag is written at once, but the notification is queued to the UI thread because
        /// this is called from the background task.
        /// </summary>
        private void SetTerminalsValid(bool value)
        {
            _areTerminalsValid = value;
            Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                RaisePropertyChanged("IsValid");
                SaveCommand.RaiseCanExecuteChanged();
            });
        }
        #endregion

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        /// <summary>
        /// First detaches the handler from the previous editor's view model so a stale editor can
        /// no longer change validity. It then builds the view for the given configuration, or for a
        /// default one when it is null. Calling -= before += keeps a single subscription if the
        /// same view model comes back. A missing editor, a missing view or an exception clears both
        /// the view and the view info, which makes IsProtocolValid return true.
        /// </summary>
        private void UpdateProtocolEditor(DeviceDataProtocolViewModel protocol, IDeviceDataProtocolConfiguration configuration)
        {
            try
            {
                if (_protocolViewInfo != null)
                {
                    var viewModel = _protocolViewInfo.ViewModel;
                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= OnEditorViewModelPropertyChanged;
                    }
                }

                var editor = protocol != null ? DeviceDataProtocolViewController.Instance.GetConfigurationEditor(protocol.ProtocolId) : null;
                if (editor != null)
                {
                    configuration = configuration ?? editor.CreateDefaultConfiguration();
                    var viewInfo = editor.GetEditView(configuration);

                    if (viewInfo != null)
                    {
                        _protocolViewInfo = viewInfo;
                        ProtocolConfigurationView = viewInfo.View;

                        var viewModel = viewInfo.ViewModel;
                        if (viewModel != null)
                        {
                            viewModel.PropertyChanged -= OnEditorViewModelPropertyChanged;
                            viewModel.PropertyChanged += OnEditorViewModelPropertyChanged;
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
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                _protocolViewInfo = null;
                ProtocolConfigurationView = null;
            }

            // Runs even after a caught exception, so the buttons always reflect the new editor
            // state.
            RaiseCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Mirrors UpdateProtocolEditor for the data provider: it detaches the old handler, builds
        /// the view from the given or default configuration, and resubscribes once. On any failure
        /// it clears both fields.
        /// </summary>
        private void UpdateDataProviderEditor(DeviceDataProviderViewModel dataProvider, IDeviceDataProviderConfiguration configuration)
        {
            try
            {
                if (_dataProviderViewInfo != null)
                {
                    var viewModel = _dataProviderViewInfo.ViewModel;
                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= OnEditorViewModelPropertyChanged;
                    }
                }

                var editor = dataProvider != null ? DeviceDataProviderViewController.Instance.GetConfigurationEditor(dataProvider.DataProviderId) : null;
                if (editor != null)
                {
                    configuration = configuration ?? editor.CreateDefaultConfiguration();
                    var viewInfo = editor.GetEditView(configuration);

                    if (viewInfo != null)
                    {
                        _dataProviderViewInfo = viewInfo;
                        DataProviderConfigurationView = viewInfo.View;

                        var viewModel = viewInfo.ViewModel;
                        if (viewModel != null)
                        {
                            viewModel.PropertyChanged -= OnEditorViewModelPropertyChanged;
                            viewModel.PropertyChanged += OnEditorViewModelPropertyChanged;
                        }
                    }
                    else
                    {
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
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                _dataProviderViewInfo = null;
                DataProviderConfigurationView = null;
            }

            // Refreshes the commands on every path, including after an exception, so Save follows
            // the new validity.
            RaiseCommandsCanExecuteChanged();
        }
    }
}
