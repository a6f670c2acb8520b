/*
 * Backs a dialog that edits one gateway translation. The constructor copies the name, description,
 * state and protocol and channel type ids from the given translation, builds a configuration
 * editor for each type, and starts a background build of a checkable tree of scopes and gateway
 * terminals. The IsValid changes of both editors are relayed so that SaveCommand is enabled only
 * when both editors report valid and the tree has been loaded. Save and Cancel raise Completed
 * with true or false. GetGatewayTranslation then builds a new translation from the edited
 * configurations and the checked terminals in _terminalsMap, a map that the background task
 * replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Scout.CoreLicenses.Client;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations
{
    /// <summary>
    /// View model for the gateway translation edit dialog.
    /// </summary>
    public class GatewayTranslationEditViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// This gateway translation id.
        /// </summary>
        private readonly Guid _translationId;

        /// <summary>
        /// Currently selected protocol configuration view that is currently viewed.
        /// </summary>
        private GatewayTranslationConfigurationViewInfo _protocolConfigurationView;

        /// <summary>
        /// Currently selected translation channel configuration view that is currently viewed.
        /// </summary>
        private GatewayTranslationConfigurationViewInfo _channelConfigurationView;

        /// <summary>
        /// Translation handed to the constructor; it is read there for the initial values and is
        /// never written by this class.
        /// </summary>
        private GatewayTranslationViewModel _translationViewModel;

        /// <summary>
        /// Top-level items of the terminals tree, exposed through Terminals. It starts empty and is
        /// replaced as a whole once loading finishes.
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _terminals;

        /// <summary>
        /// Maps each gateway terminal's DeviceId to its tree item, and GetActiveTerminals reads the
        /// checked state from it. It stays empty until the background load assigns a new map.
        /// </summary>
        private Dictionary<DeviceId, CheckableTreeItem> _terminalsMap;

        /// <summary>
        /// Set to true only on the UI thread after the tree has been built, and never reset.
        /// CanSave requires it, so Save stays disabled if loading fails.
        /// </summary>
        private bool _terminalsLoaded;

        /// <summary>
        /// Terminals assigned to the gateway; every non-null entry becomes one terminal item in the
        /// tree.
        /// </summary>
        private readonly TerminalPreviewDto[] _modelTerminals;

        /// <summary>
        /// Ids of the terminals the edited translation already has; each terminal item starts
        /// checked when its DeviceId is in this set.
        /// </summary>
        private readonly HashSet<DeviceId> _currentTranslationTerminalsSet;

        /// <summary>
        /// Null when no entry in the available protocol types has the translation's protocol type
        /// id, because the constructor uses FirstOrDefault.
        /// </summary>
        private TranslationProtocolTypeViewModel _protocolTypeViewModel;

        /// <summary>
        /// Held separately from the type view model, so the translation's id is kept even when no
        /// matching type view model exists; GetGatewayTranslation looks up the editor by this id.
        /// </summary>
        private Guid _protocolTypeId;

        /// <summary>
        /// Protocol types offered for selection; exposed unchanged as AvailableProtocols.
        /// </summary>
        private readonly IEnumerable<TranslationProtocolTypeViewModel> _translationTypeViewModels;

        /// <summary>
        /// Element of the current protocol editor view, bound through ProtocolConfigurationView;
        /// null when no editor or view could be created.
        /// </summary>
        private FrameworkElement _protocolConfigurationElement;

        /// <summary>
        /// Null when no available channel type matches the translation's channel type id.
        /// </summary>
        private TranslationChannelTypeViewModel _channelTypeViewModel;

        /// <summary>
        /// Channel type id used both to build the channel editor and to look it up again in
        /// GetGatewayTranslation.
        /// </summary>
        private Guid _channelTypeId;

        /// <summary>
        /// Channel types offered for selection; exposed unchanged as AvailableChannelTypes.
        /// </summary>
        private readonly IEnumerable<TranslationChannelTypeViewModel> _translationDataProviderTypeViewModels;

        /// <summary>
        /// Element of the current channel editor view, bound through ChannelConfigurationView.
        /// </summary>
        private FrameworkElement _channelConfigurationElement;

        /// <summary>
        /// Copy of the translation's state, made in the constructor and copied again into the
        /// result of GetGatewayTranslation.
        /// </summary>
        private GatewayTranslationStateViewModel _stateViewModel;

        private string _name;

        private string _description;

        /// <summary>
        /// Gets the terminals tree.
        /// </summary>
        /// <value>
        /// The terminals tree.
        /// </value>
        public ObservableCollection<CheckableTreeItem> Terminals
        {
            get
            {
                return _terminals;
            }
            // Only the UI-thread callback in AsyncUpdateUI assigns this property; the constructor
            // writes the field directly and raises nothing.
            private set
            {
                _terminals = value;
                RaisePropertyChanged(nameof(Terminals));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayTranslationEditViewModel" /> class.
        /// </summary>
        /// <param name="translationViewModel">The translation view model.</param>
        /// <param name="translationTypeViewModels">The translation type view models.</param>
        /// <param name="translationDataProviderTypeViewModels">The translation data provider type view models.</param>
        /// <param name="gatewayAssignedTerminals"></param>
        /// <exception cref="ArgumentNullException">translationViewModel - Argument cannot be null.</exception>
        public GatewayTranslationEditViewModel(
            GatewayTranslationViewModel translationViewModel,
            IEnumerable<TranslationProtocolTypeViewModel> translationTypeViewModels,
            IEnumerable<TranslationChannelTypeViewModel> translationDataProviderTypeViewModels,
            TerminalPreviewDto[] gatewayAssignedTerminals)
            : base()
        {
            // Every argument is required; a null in any of them throws before any state is set.
            if (translationViewModel == null)
            {
                throw new ArgumentNullException(nameof(translationViewModel));
            }
            if (translationTypeViewModels == null)
            {
                throw new ArgumentNullException(nameof(translationTypeViewModels));
            }
            if (translationDataProviderTypeViewModels == null)
            {
                throw new ArgumentNullException(nameof(translationDataProviderTypeViewModels));
            }
            if (gatewayAssignedTerminals == null)
            {
                throw new ArgumentNullException(nameof(gatewayAssignedTerminals));
            }

            // The commands must exist before FooterSettings, which hands them to the dialog
            // buttons, and before the Handle*TypeChanged calls below, which end in
            // OnPropertyChanged and use both commands.
            this.SaveCommand = new DelegateCommand(this.OnSave, this.CanSave);
            this.CancelCommand = new DelegateCommand(this.OnCancel);

            this.HeaderSettings = new DialogHeaderSettings(Scout.Plugins.Core.Client.Manager.Properties.Resources.GatewayTranslationEditView_Title);
            this.FooterSettings = new DialogFooterSettings(this.CreateDialogButtons());

            this._translationViewModel = translationViewModel;
            this._translationTypeViewModels = translationTypeViewModels;
            this._translationDataProviderTypeViewModels = translationDataProviderTypeViewModels;

            this._translationId = this._translationViewModel.TranslationId;
            // FirstOrDefault leaves the selected type null when the list has no entry with the
            // translation's id, so the combo starts with no selection while the editor below is
            // still built from the id.
            this._channelTypeViewModel = this._translationDataProviderTypeViewModels.FirstOrDefault(x => x.ChannelTypeId == this._translationViewModel.ChannelTypeId);
            this._protocolTypeViewModel = this._translationTypeViewModels.FirstOrDefault(x => x.ProtocolTypeId == this._translationViewModel.ProtocolTypeId);

            // The ids go straight into the fields. Going through the ProtocolType or ChannelType
            // setters would rebuild the editors with a null configuration and so lose the stored
            // settings.
            this._protocolTypeId = this._translationViewModel.ProtocolTypeId;
            this._channelTypeId = this._translationViewModel.ChannelTypeId;

            this.Name = this._translationViewModel.Name;
            this.Description = this._translationViewModel.Description;

            // Passing the translation's own configurations makes each editor show the stored
            // values; only a type change from the UI passes null and gets a default configuration.
            this.HandleProtocolTypeChanged(this._protocolTypeId, this._translationViewModel.ProtocolConfiguration);
            this.HandleChannelTypeChanged(this._channelTypeId, this._translationViewModel.ChannelConfiguration);

            // Takes a separate state object, so the translation's own state object is not shared
            // with this dialog.
            this.State = new GatewayTranslationStateViewModel(this._translationViewModel.TranslationState.State, this._translationViewModel.TranslationState.StateDescription);

            // Built before the tree load starts, because AsyncUpdateUI reads this set to decide
            // the initial check marks.
            this._currentTranslationTerminalsSet = new HashSet<DeviceId>(translationViewModel.Terminals);
            this._terminals = new ObservableCollection<CheckableTreeItem>();
            this._terminalsMap = new Dictionary<DeviceId, CheckableTreeItem>();

            this._modelTerminals = gatewayAssignedTerminals;
            // Returns at once; IsBusy stays true until the background task ends, and Save stays
            // disabled until the tree is in place.
            this.LoadAvailableTerminalsAsync();
        }

        #region Protocol

        /// <summary>
        /// Gets or sets the type of the protocol.
        /// </summary>
        /// <value>
        /// The type of the protocol.
        /// </value>
        public TranslationProtocolTypeViewModel ProtocolType
        {
            get { return this._protocolTypeViewModel; }
            // Selecting a different type throws away the current configuration: the editor is
            // rebuilt with a null configuration, so that type's default is shown. Setting null
            // stores null and leaves the id and the editor as they were.
            set
            {
                if (this._protocolTypeViewModel == value)
                {
                    return;
                }

                this._protocolTypeViewModel = value;
                this.RaisePropertyChanged("ProtocolType");

                if (value != null)
                {
                    // The id is updated before the editor is rebuilt, so the id and the
                    // configuration view both refer to the same type.
                    this.ProtocolTypeId = value.ProtocolTypeId;
                    this.HandleProtocolTypeChanged(value.ProtocolTypeId, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the protocol type id.
        /// </summary>
        /// <value>
        /// The protocol type id.
        /// </value>
        public Guid ProtocolTypeId
        {
            get { return this._protocolTypeId; }
            // Setting only the id raises a change but does not rebuild the editor;
            // GetGatewayTranslation looks up the editor by this id and passes it the view last
            // built by HandleProtocolTypeChanged.
            set
            {
                if (this._protocolTypeId == value)
                {
                    return;
                }

                this._protocolTypeId = value;
                this.RaisePropertyChanged("ProtocolTypeId");
            }
        }

        /// <summary>
        /// Gets the available protocols.
        /// </summary>
        /// <value>
        /// The available protocols.
        /// </value>
        public IEnumerable<TranslationProtocolTypeViewModel> AvailableProtocols { get { return this._translationTypeViewModels; } }

        /// <summary>
        /// Gets or sets the protocol configuration view.
        /// </summary>
        /// <value>
        /// The protocol configuration view.
        /// </value>
        public FrameworkElement ProtocolConfigurationView
        {
            get
            {
                return _protocolConfigurationElement;
            }
            // Written only by HandleProtocolTypeChanged: the editor's view element, or null after
            // a failure or when no editor exists for the type.
            private set
            {
                _protocolConfigurationElement = value;
                this.RaisePropertyChanged("ProtocolConfigurationView");
            }
        }

        #endregion

        #region Channel

        /// <summary>
        /// Gets or sets the type of the translation channel.
        /// </summary>
        /// <value>
        /// The type of the translation channel.
        /// </value>
        public TranslationChannelTypeViewModel ChannelType
        {
            get { return this._channelTypeViewModel; }
            // Same rule as ProtocolType: a different type rebuilds the channel editor with its
            // default configuration, and null changes nothing else.
            set
            {
                if (this._channelTypeViewModel == value)
                {
                    return;
                }

                this._channelTypeViewModel = value;
                this.RaisePropertyChanged("ChannelType");

                if (value != null)
                {
                    this.ChannelTypeId = value.ChannelTypeId;
                    this.HandleChannelTypeChanged(value.ChannelTypeId, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the channel type id.
        /// </summary>
        /// <value>
        /// The channel type id.
        /// </value>
        public Guid ChannelTypeId
        {
            get { return this._channelTypeId; }
            // Setting only the id does not rebuild the channel editor.
            set
            {
                if (this._channelTypeId == value)
                {
                    return;
                }

                this._channelTypeId = value;
                this.RaisePropertyChanged("ChannelTypeId");
            }
        }

        /// <summary>
        /// Gets the available channel types.
        /// </summary>
        /// <value>
        /// The available channel types.
        /// </value>
        public IEnumerable<TranslationChannelTypeViewModel> AvailableChannelTypes { get { return this._translationDataProviderTypeViewModels; } }

        /// <summary>
        /// Gets or sets the channel configuration view.
        /// </summary>
        /// <value>
        /// The channel configuration view.
        /// </value>
        public FrameworkElement ChannelConfigurationView
        {
            get
            {
                return _channelConfigurationElement;
            }
            // Written only by HandleChannelTypeChanged; null when no channel editor or view could
            // be created.
            private set
            {
                _channelConfigurationElement = value;
                this.RaisePropertyChanged("ChannelConfigurationView");
            }
        }

        #endregion

        #region State

        /// <summary>
        /// Gets or sets the translation state.
        /// </summary>
        /// <value>
        /// The translation state.
        /// </value>
        public GatewayTranslationStateViewModel State
        {
            get { return this._stateViewModel; }
            // Has no equality check, so every assignment raises a change.
            set
            {
                this._stateViewModel = value;
                this.RaisePropertyChanged("State");
            }
        }

        #endregion
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return this._name; }
            // Not validated here; GetGatewayTranslation copies it as it is.
            set
            {
                this._name = value;
                this.RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return this._description; }
            set
            {
                this._description = value;
                this.RaisePropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Gets the edited gateway translation.
        /// </summary>
        /// <returns></returns>
        public GatewayTranslationViewModel GetGatewayTranslation()
        {
            // Returns null when either configuration view is missing, when no editor is found for
            // the current type id, or when any step throws, so callers must handle null. The
            // result keeps the original translation id, with the edited settings and the checked
            // terminals.
            try
            {
                // The fields are read once into locals so that both null checks look at the same
                // objects.
                var currentProtocolView = this._protocolConfigurationView;
                var currentChannelView = this._channelConfigurationView;
                if (currentProtocolView == null || currentChannelView == null)
                {
                    return null;
                }

                // The editor is looked up again by the current type id rather than kept from
                // HandleProtocolTypeChanged; the edited values are then read back from the view
                // info that editor produced.
                var protocolEditor = GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(this.ProtocolTypeId);
                if (protocolEditor == null)
                {
                    return null;
                }
                var channelEditor = GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(this.ChannelTypeId);
                if (channelEditor == null)
                {
                    return null;
                }

                var protocolConfiguration = protocolEditor.GetEditedConfiguration(this._protocolConfigurationView);
                var channelConfiguration = channelEditor.GetEditedConfiguration(this._channelConfigurationView);

                return new GatewayTranslationViewModel(
                    this._translationId,
                    this.ProtocolTypeId,
                    this.ChannelTypeId,
                    this.Name,
                    this.Description,
                    protocolConfiguration,
                    channelConfiguration,
                    this.GetActiveTerminals())
                {
                    TranslationState = new GatewayTranslationStateViewModel(this.State.State, this.State.StateDescription)
                };
            }
            catch (Exception error)
            {
                // Errors from the editors are logged and swallowed; the dialog gets null, not an
                // exception.
                LogManager.ExceptionLog.ErrorException(error);
                return null;
            }
        }

        /// <summary>
        /// Handles the protocol type changed.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <param name="initData">The initialize data.</param>
        private void HandleProtocolTypeChanged(Guid typeId, IGatewayTranslationProtocolConfiguration initData)
        {
            // Swaps the protocol editor: it detaches from the old editor's view model, builds a
            // view for the new type, and hooks the new view model's IsValid changes. Every failure
            // path leaves both protocol view fields null.
            try
            {
                var oldView = this._protocolConfigurationView;
                // Unhooking first keeps an editor that is no longer shown from still toggling Save
                // through its IsValid changes.
                if (oldView != null)
                {
                    var viewModel = oldView.ViewModel;
                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= this.HandleProtocolViewPropertyChanged;
                    }
                }

                var editor = GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(typeId);
                if (editor != null)
                {
                    // Null means the type was just chosen in the UI, so the editor supplies its
                    // default configuration.
                    initData = initData ?? editor.CreateDefaultConfiguration();

                    var viewInfo = editor.GetEditView(initData);
                    
                    if (viewInfo != null)
                    {
                        // The field keeps the whole view info, which GetGatewayTranslation and
                        // IsValid need, while the property exposes only the element to the view.
                        this._protocolConfigurationView = viewInfo;
                        this.ProtocolConfigurationView = viewInfo.View;

                        var viewModel = viewInfo.ViewModel;
                        if (viewModel != null)
                        {
                            // Removing before adding keeps a single subscription even if the
                            // editor hands back a view model that is already hooked.
                            viewModel.PropertyChanged -= this.HandleProtocolViewPropertyChanged;
                            viewModel.PropertyChanged += this.HandleProtocolViewPropertyChanged;
                        }
                    }
                    else
                    {
                        this._protocolConfigurationView = null;
                        this.ProtocolConfigurationView = null;
                    }
                }
                else
                {
                    this._protocolConfigurationView = null;
                    this.ProtocolConfigurationView = null;
                }
            }
            catch (Exception error)
            {
                LogManager.ExceptionLog.ErrorException(error);
                this._protocolConfigurationView = null;
                this.ProtocolConfigurationView = null;
            }
            // Runs after success and failure alike, so Save is re-evaluated against the new
            // editor's validity.
            this.OnPropertyChanged();
        }

        /// <summary>
        /// Handles the channel type changed.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <param name="initData">The initialize data.</param>
        private void HandleChannelTypeChanged(Guid typeId, IGatewayTranslationChannelConfiguration initData)
        {
            // Mirror of HandleProtocolTypeChanged for the channel editor, with the same detach,
            // default-configuration and null-on-failure rules.
            try
            {
                var oldView = this._channelConfigurationView;
                if (oldView != null)
                {
                    var viewModel = oldView.ViewModel;
                    if (viewModel != null)
                    {
                        viewModel.PropertyChanged -= this.HandleChannelViewPropertyChanged;
                    }
                }

                var editor = GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(typeId);
                if (editor != null)
                {
                    initData = initData ?? editor.CreateDefaultConfiguration();
                    var viewInfo = editor.GetEditView(initData);
                    
                    if (viewInfo != null)
                    {
                        this._channelConfigurationView = viewInfo;
                        this.ChannelConfigurationView = viewInfo.View;

                        var viewModel = viewInfo.ViewModel;
                        if (viewModel != null)
                        {
                            viewModel.PropertyChanged -= this.HandleChannelViewPropertyChanged;
                            viewModel.PropertyChanged += this.HandleChannelViewPropertyChanged;
                        }
                    }
                    else
                    {
                        this._channelConfigurationView = null;
                        this.ChannelConfigurationView = null;
                    }
                }
                else
                {
                    this._channelConfigurationView = null;
                    this.ChannelConfigurationView = null;
                }
            }
            catch (Exception error)
            {
                LogManager.ExceptionLog.ErrorException(error);
                this._channelConfigurationView = null;
                this.ChannelConfigurationView = null;
            }
            // Runs after success and failure alike, so Save is re-evaluated.
            this.OnPropertyChanged();
        }

        /// <summary>
        /// Handles the protocol view property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void HandleProtocolViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsValid is relayed. This object's IsValid combines both editors, so it is
            // raised here and Save is re-evaluated; other property changes are ignored.
            if (e.PropertyName == "IsValid")
            {
                this.RaisePropertyChanged("IsValid");
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Handles the channel view property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void HandleChannelViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same relay as for the protocol editor, so either editor turning invalid disables
            // Save.
            if (e.PropertyName == "IsValid")
            {
                this.RaisePropertyChanged("IsValid");
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        #region Methods

        /// <summary>
        /// Gets the terminals selection.
        /// </summary>
        /// <param name="terminals">The terminals.</param>
        /// <param name="translationViewModel">The translation view model.</param>
        /// <returns></returns>
        private IEnumerable<GatewaySelectionTerminalViewModel> GetTerminalsSelection(
            IEnumerable<GatewayTerminalViewModel> terminals, GatewayTranslationViewModel translationViewModel)
        {
            // Marks each gateway terminal as selected when the translation has a terminal with the
            // same SerialId; the device type is not compared. For example, if the translation
            // holds serial "A" and the gateway has "A" and "B", only "A" is selected.
            var selectedTerminals = new List<GatewaySelectionTerminalViewModel>();
            var dict = new Dictionary<string, DeviceId?>();
            foreach (var terminal in translationViewModel.Terminals)
            {
                // Keyed by SerialId alone; if two terminals share a serial, the later one stays in
                // the dictionary.
                dict[terminal.SerialId] = terminal;
            }

            foreach (var gatewayTerminalViewModel in terminals)
            {
                var isSelected = false;
                // With an empty dictionary the lookup is skipped and every terminal stays
                // unselected; a terminal without a DeviceId is never selected.
                if (dict.Count > 0)
                {
                    var deviceId = gatewayTerminalViewModel.DeviceId;
                    if (deviceId != null)
                    {
                        DeviceId? model;
                        dict.TryGetValue(deviceId.Value.SerialId, out model);
                        isSelected = model != null;
                    }
                }

                selectedTerminals.Add(new GatewaySelectionTerminalViewModel(gatewayTerminalViewModel, isSelected));
            }
            return selectedTerminals;
        }

        /// <summary>
        /// Gets the active terminals.
        /// </summary>
        /// <returns></returns>
        private DeviceId[] GetActiveTerminals()
        {
            // IsChecked is nullable; only items that are exactly true are returned, so unchecked
            // and indeterminate items are left out. Items for terminals attached to no scope are
            // not shown in the tree but still count with their initial check mark.
            return (from dict in this._terminalsMap where dict.Value.IsChecked != null && (bool) dict.Value.IsChecked select dict.Key).ToArray();
        }

        /// <summary>
        /// Loads the available terminals asynchronous.
        /// </summary>
        private void LoadAvailableTerminalsAsync()
        {
            // The scopes callback may hand back null; the null-conditional passes null scopes on,
            // and AsyncUpdateUI turns them into an empty array.
            this.IsBusy = true;
            var scopesModel = ScopesModel.Instance;
            scopesModel.RequestGetAvailableScopes(collection => this.AsyncUpdateUI(collection?.Scopes));
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        /// <param name="scopes">The scopes.</param>
        private void AsyncUpdateUI(ScopeDto[] scopes)
        {
            // Builds the whole tree on a background task and only then hands the finished
            // collection to the UI thread, so bound collections are not changed while the tree is
            // being built.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    #region // Fill out
                    // Missing scopes give a tree that holds only the default root.
                    scopes = scopes ?? new ScopeDto[0];

                    var blockTerminals = this._modelTerminals;
                    if (blockTerminals == null)
                    {
                        this.IsValid = false;
                        return;
                    }

                    // The maps are built locally; the field _terminalsMap is replaced only after
                    // every terminal item has been added.
                    var terminalsMap = new Dictionary<DeviceId, CheckableTreeItem>();

                    var scopesMap = new Dictionary<int, CheckableTreeItem>();
                    var scopesMapWithTemp = new Dictionary<int, CheckableTreeItem>();

                    var terminalsWithoutScope = new List<CheckableTreeItem>();
                    var terminalsWithoutScopeWithTemp = new List<CheckableTreeItem>();

                    var currentTerminals = new Dictionary<DeviceId, DeviceId>();
                    var tempTerminals = new Dictionary<DeviceId, DeviceId>();
                    var tempTerminalsIds = new List<DeviceId>();
                    
                    // Fallback root, used only when no scope lacks a parent; otherwise it is
                    // replaced in the next pass.
                    var treeRoot = new CheckableTreeItem(
                        CoreLicenses.Client.Properties.Resources.BasicBindingConfigurationView_RootItemName,
                        null,
                        false)
                    {
                        IsExpanded = true
                    };

                    #region // Fill scope map and empty tree map (with no parents)
                    // First pass: one unlinked item per scope, keyed by ScopeId. Null scopes are
                    // skipped, and a repeated ScopeId overwrites the earlier item.
                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                        {
                            continue;
                        }

                        scopesMap[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false)
                        {
                            IsChecked = false,
                            IsExpanded = false,
                            IsEnabled = true
                        };
                        scopesMapWithTemp[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false)
                        {
                            IsChecked = false,
                            IsExpanded = false,
                            IsEnabled = true
                        };
                    }
                    #endregion
                    #region // Construct scopes items
                    // Second pass links each scope under its parent. This needs every item from
                    // the first pass, which is why the passes are separate.
                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                        {
                            continue;
                        }

                        CheckableTreeItem currentTree;
                        CheckableTreeItem parentTree;

                        // A scope without a parent becomes the root. If several scopes have no
                        // parent, the last one wins and the earlier ones are left out of the tree.
                        if (!scope.ParentId.HasValue)
                        {
                            treeRoot = scopesMap[scope.ScopeId];
                        }
                        else if (scopesMap.TryGetValue(scope.ScopeId, out currentTree))
                        {
                            // A scope whose parent id is not in the map is never attached, and
                            // neither is anything placed under it.
                            if (scopesMap.TryGetValue(scope.ParentId.Value, out parentTree))
                            {
                                parentTree.Items.Add(currentTree);

                                if (scopesMapWithTemp.TryGetValue(scope.ScopeId, out currentTree))
                                {
                                    if (scopesMapWithTemp.TryGetValue(scope.ParentId.Value, out parentTree))
                                    {
                                        parentTree.Items.Add(currentTree);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region // Construct terminals items
                    // Terminals are added in SerialId order, so siblings within a scope appear
                    // sorted by serial.
                    foreach (var terminal in blockTerminals.Where(terminal => terminal != null).OrderBy(terminal => terminal.DeviceId.SerialId))
                    {
                        if (terminal == null)
                        {
                            continue;
                        }
                        // Label is the serial followed by the device type title; the initial check
                        // mark comes from the translation's current terminals.
                        var terminalParents = new CheckableTreeItem(
                            $"{terminal.DeviceId.SerialId} - {DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)}", terminal, false)
                            {
                                IsChecked = this._currentTranslationTerminalsSet.Contains(terminal.DeviceId)
                            };

                        var isTemp = tempTerminals.ContainsKey(terminal.DeviceId);
                        if (isTemp)
                        {
                            terminalsWithoutScopeWithTemp.Add(terminalParents);
                            tempTerminalsIds.Add(terminal.DeviceId);

                            tempTerminals[terminal.DeviceId] = terminal.DeviceId;
                        }
                        else
                        {
                            terminalsWithoutScope.Add(terminalParents);
                        }

                        var targetScopesMap = isTemp ? scopesMapWithTemp : scopesMap;
                        
                        // A null scope list is treated as empty, which leaves the terminal in no
                        // scope.
                        var ids = terminal.ScopesId ?? new int[0];
                        // With several scope ids, the same item is added under each one found
                        // except id 1. For example, {1, 5, 7} places it under 5 and 7. A single id
                        // is used even when it is 1.
                        if (ids.Length > 1)
                        {
                            foreach (var id in ids)
                            {
                                CheckableTreeItem loadedScope;
                                if (id != 1)
                                {
                                    if (targetScopesMap.TryGetValue(id, out loadedScope))
                                    {
                                        loadedScope.Items.Add(terminalParents);
                                    }
                                }
                            }
                        }
                        else
                        {
                            CheckableTreeItem loadedScope;
                            if (ids.Length != 0 && targetScopesMap.TryGetValue(ids[0], out loadedScope))
                            {
                                loadedScope.Items.Add(terminalParents);
                            }
                        }

                        // Add throws on a repeated DeviceId. The catch below then logs it, the
                        // tree is not shown and Save stays disabled.
                        terminalsMap.Add(terminal.DeviceId, terminalParents);
                    }
                    #endregion
                    #region // Cleanup backing empty nodes
                    {
                        // Removes scope items that end up with no children; the returned list is
                        // not used.
                        this.CalculateMaxDepth(scopesMap);
                    }
                    #endregion

                    // The tree always holds exactly one top-level item: either the parentless
                    // scope or the fallback root.
                    var terminalsTree = new ObservableCollection<CheckableTreeItem>();
                    terminalsTree.Add(treeRoot);
                    this._terminalsMap = terminalsMap;
                    
                    // State that the view binds to is set on the UI thread, and Save is
                    // re-evaluated now that _terminalsLoaded is true.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        this.Terminals = terminalsTree;
                        this.IsValid = true;
                        this._terminalsLoaded = true;
                        this.SaveCommand.RaiseCanExecuteChanged();
                    });
                    #endregion
                }
                catch (Exception error)
                {
                    // Any failure leaves the previous empty tree and _terminalsLoaded false.
                    LogManager.ExceptionLog.ErrorException(error);
                    this.IsValid = false;
                }
                finally
                {
                    // Cleared in every path, including the early return and failures.
                    this.IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Calculates the max depth.
        /// </summary>
        /// <param name="treeMap">The tree map.</param>
        /// <returns></returns>
        private List<CheckableTreeItem> CalculateMaxDepth(Dictionary<int, CheckableTreeItem> treeMap)
        {
            // Prunes empty nodes repeatedly. Each pass removes every item that has no children
            // from all of its parents and carries the rest into the next pass, and the loop stops
            // after a pass removes nothing. For example, scope A that holds only the empty scope B
            // loses B in pass 1, is removed itself in pass 2, and pass 3 ends the loop.
            var parentsToRemove = new List<CheckableTreeItem>(treeMap.Count);
            foreach (var parent in treeMap)
            {
                parentsToRemove.Add(parent.Value);
            }

            bool removed;
            do
            {
                removed = false;
                var newParentsToRemove = new List<CheckableTreeItem>();
                foreach (var item in parentsToRemove)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item.Items.Count == 0)
                    {
                        // A snapshot of Parents is taken because removing the item from a parent's
                        // Items may change that collection during the loop.
                        foreach (var parent in item.Parents.ToArray())
                        {
                            parent?.Items.Remove(item);
                        }
                        // A removed item is not carried into the next pass, so the list shrinks
                        // each time and the loop ends.
                        removed = true;
                    }
                    else
                    {
                        newParentsToRemove.Add(item);
                    }
                }

                parentsToRemove = newParentsToRemove;
            } while (removed);

            // Returns the items that still have children.
            return parentsToRemove;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public DelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the dialog buttons.
        /// </summary>
        private IEnumerable<DialogButton> CreateDialogButtons()
        {
            // OK is bound to SaveCommand, so its enabled state follows CanSave.
            return new[]
            {
                DialogButton.CreateOkButton(this.SaveCommand, false),
                DialogButton.CreateCancelButton(this.CancelCommand, false)
            };
        }

        /// <summary>
        /// Determines whether this instance can save.
        /// </summary>
        private bool CanSave()
        {
            // Save is enabled only while both configuration editors report themselves valid and
            // the terminals tree has been loaded.
            return this.IsValid && this._terminalsLoaded;
        }
        #endregion

        #region IDialog

        /// <summary>
        /// Called when [save].
        /// </summary>
        private void OnSave()
        {
            // Only reports the result; the edited translation is built separately by
            // GetGatewayTranslation. With no subscribers, nothing happens.
            this.Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        /// <summary>
        /// Called when [cancel].
        /// </summary>
        private void OnCancel()
        {
            // Reports false; nothing edited here is written back, since this class never changes
            // the translation it was given.
            this.Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        /// <summary>
        /// Determines whether the state of the view model is valid.
        /// </summary>
        public override bool IsValid
        {
            // True unless a present editor view model reports invalid; a missing view or view
            // model counts as valid. For example, a valid protocol editor with an invalid channel
            // editor gives false.
            get
            {
                var result = true;
                var currentProtocolView = this._protocolConfigurationView;
                if (currentProtocolView != null)
                {
                    var viewModel = currentProtocolView.ViewModel;
                    if (viewModel != null)
                    {
                        result &= viewModel.IsValid;
                    }
                }

                var currentChannelView = this._channelConfigurationView;
                if (currentChannelView != null)
                {
                    var viewModel = currentChannelView.ViewModel;
                    if (viewModel != null)
                    {
                        result &= viewModel.IsValid;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Raises the property changed events.
        /// </summary>
        private void OnPropertyChanged()
        {
            // Raises no PropertyChanged; it only makes both commands re-query whether they can
            // run.
            this.SaveCommand.RaiseCanExecuteChanged();
            this.CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Occurs when dialog is completed.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Gets the header settings.
        /// </summary>
        /// <value>
        /// The header settings.
        /// </value>
        public DialogHeaderSettings HeaderSettings { get; private set; }

        /// <summary>
        /// Gets the footer settings.
        /// </summary>
        /// <value>
        /// The footer settings.
        /// </value>
        public DialogFooterSettings FooterSettings { get; private set; }
        #endregion
    }
}
