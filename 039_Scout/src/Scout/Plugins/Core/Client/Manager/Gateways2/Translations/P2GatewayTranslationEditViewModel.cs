/*
 * A dialog view model for creating or editing a gateway translation. It lets the user pick a
 * protocol type and a channel type, hosts the configuration editor view for each, and shows a
 * checkable tree of the gateway's terminals grouped by scope. The constructor starts from the
 * given translation, or from a blank one, and builds both editors. It then asks for the available
 * scopes, and the tree is built on a background task and published on the UI thread. Save is
 * enabled once the editors report valid and the tree has loaded. Completed reports the user's
 * choice, and GetGatewayTranslation assembles the edited result from the current editors and
 * ticks.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Devices;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Client.Devices;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Scopes;
    using Scout.Plugins.Core.Client.TerminalGateway.Translations;
    using Scout.Plugins.Core.CoreTranslations;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.Translations.Channel.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance;
    using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations;

    public class P2GatewayTranslationEditViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Copied from the source translation and passed unchanged into the result; a blank
        /// translation carries 0.
        /// </summary>
        private readonly int translationId;
        /// <summary>
        /// Editor metadata for the current protocol type, or null when no editor or view could be
        /// made; GetGatewayTranslation gives up while it is null.
        /// </summary>
        private GatewayTranslationConfigurationViewInfo protocolConfigurationInfo;
        private GatewayTranslationConfigurationViewInfo channelConfigurationInfo;
        private readonly P2GatewayTranslationViewModel translationViewModel;
        private ObservableCollection<CheckableTreeItem> terminals;
        /// <summary>
        /// Maps TerminalId to its tree item. Each tree load replaces it as a whole, and
        /// GetAssignedTerminals and the ShowAllTerminals snapshot read it.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> terminalItems;
        /// <summary>
        /// Set only after a tree has been published on the UI thread; until then Save stays
        /// disabled.
        /// </summary>
        private bool terminalsLoaded;
        /// <summary>
        /// Every terminal of the gateway that can appear in the tree; never null after
        /// construction.
        /// </summary>
        private readonly TerminalPreviewDto[] assignedTerminals;
        /// <summary>
        /// TerminalIds that start out ticked when the tree is next built; also the filter when
        /// ShowAllTerminals is false.
        /// </summary>
        private HashSet<int> initialCheckedTerminals;
        private bool showAllTerminals;
        /// <summary>
        /// Starts true, becomes false if building the tree throws, and feeds IsValid.
        /// </summary>
        private bool terminalTreeValid = true;
        private TranslationProtocolTypeViewModel protocolType;
        private Guid protocolTypeId;
        private readonly IEnumerable<TranslationProtocolTypeViewModel> availableProtocols;
        private FrameworkElement protocolConfigurationView;
        private TranslationChannelTypeViewModel channelType;
        private Guid channelTypeId;
        private readonly IEnumerable<TranslationChannelTypeViewModel> availableChannels;
        private FrameworkElement channelConfigurationView;
        private string name;
        private string description;
        private DelegateCommand saveCommand;
        private DelegateCommand cancelCommand;

        public ObservableCollection<CheckableTreeItem> Terminals
        {
            get
            {
                return terminals;
            }
            private set
            {
                terminals = value;
                RaisePropertyChanged("Terminals");
            }
        }

        public P2GatewayTranslationEditViewModel(int gatewayId, P2GatewayTranslationViewModel translationViewModel, TerminalPreviewDto[] gatewayAssignedTerminals)
        {
            // Set on the field, not the property, so no reload starts before the fields it reads
            // exist.
            showAllTerminals = true;

            // With no translation to edit, a blank one is used: no terminals, id 0, empty name and
            // description, Scout3 for both types and no configurations.
            if (translationViewModel == null)
            {
                translationViewModel = new P2GatewayTranslationViewModel(new int[0], 0, gatewayId, string.Empty, string.Empty,
                    ScoutTranslations.Scout3, ScoutTranslations.Scout3, null, null);
            }

            if (gatewayAssignedTerminals == null)
            {
                gatewayAssignedTerminals = new TerminalPreviewDto[0];
            }

            // The commands must exist before the type-change handlers below run, because those
            // call RaiseCommands, and before GetFooterButtons, which wraps them.
            this.SaveCommand = new DelegateCommand(this.OnSaveCommand, this.OnCanSaveCommand);
            this.CancelCommand = new DelegateCommand(this.OnCancelComand);

            this.HeaderSettings = new DialogHeaderSettings(Resources.GatewayTranslationEditView_Title);
            this.FooterSettings = new DialogFooterSettings(this.GetFooterButtons());

            this.translationViewModel = translationViewModel;

            {
                var protocolTypes = TranslationProtocolTypeModel.Instance.GetProtocolTypes();
                // Null entries and the EgtsSmaBrd protocol type are dropped, so neither can be
                // chosen in the dialog.
                this.availableProtocols = protocolTypes?.Where(p => p != null && p.ProtocolTypeId != ScoutTranslations.EgtsSmaBrd).ToArray();
            }

            this.availableChannels = TranslationChannelTypeModel.Instance.GetChannelTypes();

            this.translationId = this.translationViewModel.TranslationId;

            // The type fields are set directly rather than through ChannelType and ProtocolType.
            // The setters would open the editors with default configurations, while the calls
            // below pass the translation's saved configurations.
            this.channelType = this.availableChannels.FirstOrDefault(t => t.ChannelTypeId == this.translationViewModel.ChannelTypeId);

            this.protocolType = this.availableProtocols.FirstOrDefault(t => t.ProtocolTypeId == this.translationViewModel.ProtocolTypeId);

            this.protocolTypeId = this.translationViewModel.ProtocolTypeId;

            this.channelTypeId = this.translationViewModel.ChannelTypeId;

            this.Name = this.translationViewModel.TranslationName;

            this.Description = this.translationViewModel.Description;

            // Opens the protocol editor on the saved configuration; a null configuration makes the
            // editor create its default.
            this.OnProtocolTypeChanged(this.protocolTypeId, this.translationViewModel.ProtocolConfiguration);

            this.OnChannelTypeChanged(this.channelTypeId, this.translationViewModel.ChannelConfiguration);

            // The tree's starting ticks come from the translation's assigned terminals. This, the
            // collections and assignedTerminals must be ready before LoadTerminalsCollection,
            // whose background build reads them.
            this.initialCheckedTerminals = new HashSet<int>(translationViewModel.AssignedTerminals);
            this.terminals = new ObservableCollection<CheckableTreeItem>();
            this.terminalItems = new Dictionary<int, CheckableTreeItem>();
            this.assignedTerminals = gatewayAssignedTerminals;

            this.LoadTerminalsCollection();
        }

        public bool ShowAllTerminals
        {
            get
            {
                return showAllTerminals;
            }
            // No equality check, so every assignment rebuilds the tree.
            set
            {
                showAllTerminals = value;

                // Takes a snapshot of the TerminalIds ticked right now, so the rebuilt tree keeps
                // the user's ticks. Items that are unticked, indeterminate or do not hold a
                // terminal are left out.
                this.initialCheckedTerminals =
                    new HashSet<int>(terminalItems
                    .Where(pair => (pair.Value.IsChecked.GetValueOrDefault(false) && pair.Value.Data is TerminalPreviewDto)).Select(pair => ((TerminalPreviewDto)pair.Value.Data).TerminalId));

                this.LoadTerminalsCollection();

                RaisePropertyChanged("ShowAllTerminals");
            }
        }

        public TranslationProtocolTypeViewModel ProtocolType
        {
            get
            {
                return protocolType;
            }
            // Assigning null raises the change but keeps the old ProtocolTypeId and editor view.
            set
            {
                if (protocolType == value)
                {
                    return;
                }

                protocolType = value;

                RaisePropertyChanged("ProtocolType");

                if (value != null)
                {
                    this.ProtocolTypeId = value.ProtocolTypeId;
                    // A null configuration means the new type opens with the editor's default
                    // configuration, so edits made under the previous type are not carried over.
                    this.OnProtocolTypeChanged(value.ProtocolTypeId, null);
                }
            }
        }

        public Guid ProtocolTypeId
        {
            get
            {
                return protocolTypeId;
            }
            // Only stores the id; the editor is reopened by the ProtocolType setter, not here.
            set
            {
                if (protocolTypeId == value)
                {
                    return;
                }

                protocolTypeId = value;

                RaisePropertyChanged("ProtocolTypeId");
            }
        }

        public IEnumerable<TranslationProtocolTypeViewModel> AvailableProtocols
        {
            get { return this.availableProtocols; }
        }


        public FrameworkElement ProtocolConfigurationView
        {
            get
            {
                return protocolConfigurationView;
            }
            private set
            {
                protocolConfigurationView = value;
                RaisePropertyChanged("ProtocolConfigurationView");

            }
        }

        public TranslationChannelTypeViewModel ChannelType
        {
            get
            {
                return channelType;
            }
            set
            {
                if (channelType == value)
                {
                    return;
                }

                channelType = value;

                RaisePropertyChanged("ChannelType");

                // As with ProtocolType, null keeps the previous id and view, and a real change
                // opens the editor on its default configuration.
                if (value != null)
                {
                    this.ChannelTypeId = value.ChannelTypeId;
                    this.OnChannelTypeChanged(value.ChannelTypeId, null);
                }
            }
        }

        public Guid ChannelTypeId
        {
            get
            {
                return channelTypeId;
            }
            set
            {
                if (channelTypeId == value)
                {
                    return;
                }

                channelTypeId = value;

                RaisePropertyChanged("ChannelTypeId");
            }
        }

        public IEnumerable<TranslationChannelTypeViewModel> AvailableChannelTypes
        {
            get { return this.availableChannels; }
        }

        public FrameworkElement ChannelConfigurationView
        {
            get
            {
                return channelConfigurationView;
            }
            private set
            {
                channelConfigurationView = value;
                RaisePropertyChanged("ChannelConfigurationView");
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Returns null in these cases: either editor info is missing, no editor exists for the
        /// current type id, or anything throws. Otherwise it returns a new view model that keeps
        /// the original translation id and gateway id. The new view model takes the current name,
        /// description and type ids, the configurations read back from both editors, and the ticked
        /// TerminalIds.
        /// </summary>
        public P2GatewayTranslationViewModel GetGatewayTranslation()
        {
            try
            {
                var protocolConfigurationMetadataInfo = this.protocolConfigurationInfo;
                var channelConfigurationMetadataInfo = this.channelConfigurationInfo;

                if (protocolConfigurationMetadataInfo == null ||
                    channelConfigurationMetadataInfo == null)
                {
                    return null;
                }

                // The editors are looked up again by the current type ids. They must be the
                // editors that produced protocolConfigurationInfo and channelConfigurationInfo for
                // GetEditedConfiguration to read them back.
                var settingsEditor =
                    GatewayTranslationProtocolConfigurationViewController.Instance
                    .GetConfigurationEditor(this.ProtocolTypeId);

                if (settingsEditor == null)
                {
                    return null;
                }

                var translationEol = GatewayTranslationChannelConfigurationViewController.Instance
                    .GetConfigurationEditor(this.ChannelTypeId);

                if (translationEol == null)
                {
                    return null;
                }

                var translationConfiguration =
                    settingsEditor.GetEditedConfiguration(this.protocolConfigurationInfo);

                var eolConfiguration =
                    translationEol.GetEditedConfiguration(this.channelConfigurationInfo);

                var translationViewModel = new P2GatewayTranslationViewModel(
                    GetAssignedTerminals(),
                    this.translationId,
                    this.translationViewModel.GatewayId,
                    Name,
                    this.Description,
                    this.ChannelTypeId,
                    this.ProtocolTypeId,
                    eolConfiguration,
                    translationConfiguration);

                return translationViewModel;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                return null;
            }
        }

        /// <summary>
        /// Swaps the protocol editor. It detaches from the old editor's view model, asks the
        /// controller for the editor of this type, and builds its view on the given or default
        /// configuration. It then listens for validity changes. Any failure leaves the info and
        /// view null, and the Save state is refreshed in every case.
        /// </summary>
        private void OnProtocolTypeChanged(
            Guid protocolTypeId,
            IGatewayTranslationProtocolConfiguration configuration)
        {
            try
            {
                var oldProtocolConfigurationInfo = this.protocolConfigurationInfo;

                if (oldProtocolConfigurationInfo != null && oldProtocolConfigurationInfo.ViewModel != null)
                {
                    // Without detaching, the old editor's validity changes would still reach this
                    // dialog after the type changed.
                    oldProtocolConfigurationInfo.ViewModel.PropertyChanged -= OnProtocolConfigurationViewModelChanged;
                }

                var editor = GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(protocolTypeId);

                if (editor != null)
                {
                    configuration = configuration ?? editor.CreateDefaultConfiguration();

                    var info = editor.GetEditView(configuration);

                    if (info != null)
                    {
                        this.protocolConfigurationInfo = info;
                        this.ProtocolConfigurationView = info.View;

                        var model = info.ViewModel;

                        if (model != null)
                        {
                            // Removing before adding keeps a single subscription even if the same
                            // view model comes back from GetEditView.
                            model.PropertyChanged -= OnProtocolConfigurationViewModelChanged;
                            model.PropertyChanged += OnProtocolConfigurationViewModelChanged;
                        }
                    }
                    else
                    {
                        this.protocolConfigurationInfo = null;
                        this.ProtocolConfigurationView = null;
                    }
                }
                else
                {
                    this.protocolConfigurationInfo = null;
                    this.ProtocolConfigurationView = null;
                }
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                this.protocolConfigurationInfo = null;
                this.ProtocolConfigurationView = null;
            }

            // Runs after the try and after the catch alike, so Save is re-evaluated against the
            // new editor state.
            this.RaiseCommands();
        }

        /// <summary>
        /// Mirrors OnProtocolTypeChanged for the channel editor, with the same null and failure
        /// handling and a separate handler.
        /// </summary>
        private void OnChannelTypeChanged(
                    Guid channelTypeId,
                    IGatewayTranslationChannelConfiguration configuration)
        {
            try
            {
                var oldChannelConfigurationInfo = this.channelConfigurationInfo;

                if (oldChannelConfigurationInfo != null &&
                oldChannelConfigurationInfo.ViewModel != null)
                {
                    oldChannelConfigurationInfo.ViewModel.PropertyChanged -= OnEolConfigurationViewModelChanged;
                }

                var editor =
                    GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(channelTypeId);

                if (editor != null)
                {
                    configuration = configuration ?? editor.CreateDefaultConfiguration();

                    var info = editor.GetEditView(configuration);

                    if (info != null)
                    {
                        this.channelConfigurationInfo = info;
                        this.ChannelConfigurationView = info.View;

                        var model = info.ViewModel;

                        if (model != null)
                        {
                            // Remove then add, so a view model returned twice still holds only one
                            // subscription.
                            model.PropertyChanged -= OnEolConfigurationViewModelChanged;
                            model.PropertyChanged += OnEolConfigurationViewModelChanged;
                        }
                    }
                    else
                    {
                        this.channelConfigurationInfo = null;
                        this.ChannelConfigurationView = null;
                    }
                }
                else
                {
                    this.channelConfigurationInfo = null;
                    this.ChannelConfigurationView = null;
                }
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                this.channelConfigurationInfo = null;
                this.ChannelConfigurationView = null;
            }

            this.RaiseCommands();
        }

        /// <summary>
        /// Only IsValid changes of the editor's view model are passed on. The dialog's own IsValid
        /// folds the editor's value in, so it is re-raised, and Save's can-execute is refreshed.
        /// </summary>
        private void OnProtocolConfigurationViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValid")
            {
                this.RaisePropertyChanged("IsValid");

                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnEolConfigurationViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValid")
            {
                this.RaisePropertyChanged("IsValid");

                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Pairs each current terminal with a selected flag that is true when the gateway lists a
        /// terminal with the same SerialId. For example, if the gateway holds serials "A" and "B",
        /// a terminal with serial "B" is selected and one with "C" or no DeviceId is not.
        /// </summary>
        private IEnumerable<GatewaySelectionTerminalViewModel> GetGatewayTerminalsList(
            IEnumerable<GatewayTerminalViewModel> currentTerminals,
            GatewayTranslationViewModel gateway)
        {
            var newTerminals = new List<GatewaySelectionTerminalViewModel>();

            var terminalsIds = new Dictionary<string, DeviceId?>();

            // Keyed by SerialId, so gateway entries sharing a serial collapse into one; the last
            // one wins.
            foreach (var terminalId in gateway.Terminals)
            {
                terminalsIds[terminalId.SerialId] = terminalId;
            }

            foreach (var terminal in currentTerminals)
            {
                var isSelected = false;

                if (terminalsIds.Count > 0)
                {
                    if (terminal.DeviceId != null)
                    {
                        DeviceId? deviceId;
                        // When the serial is missing, TryGetValue leaves deviceId as null, so
                        // HasValue gives false.
                        terminalsIds.TryGetValue(terminal.DeviceId.Value.SerialId, out deviceId);
                        isSelected = deviceId.HasValue;
                    }
                }

                newTerminals.Add(new GatewaySelectionTerminalViewModel(terminal, isSelected));
            }

            return newTerminals;
        }

        /// <summary>
        /// Only items whose IsChecked is true count; false and indeterminate (null) are left out.
        /// The keys are TerminalIds.
        /// </summary>
        private int[] GetAssignedTerminals()
        {
            return this.terminalItems
                    .Where(pair => (pair.Value.IsChecked.HasValue && pair.Value.IsChecked.Value)).Select(x => x.Key)
                    .ToArray();
        }

        private void LoadTerminalsCollection()
        {
            // Cleared in the finally block of the background build, on success and failure alike.
            this.IsBusy = true;

            // The scope request calls back asynchronously; a null response or null Scopes arrives
            // here as null and is treated as an empty list.
            ScopesModel.Instance.RequestGetAvailableScopes(r => this.UpdateCheckableTerminalsCollection(r?.Scopes));
        }

        /// <summary>
        /// Builds the terminal tree on a background task. Scopes become group nodes linked under
        /// their parents, and the visible terminals go under their scopes in SerialId order. Groups
        /// left empty are pruned, and the finished tree is handed to the UI thread. Only the
        /// published collection and the flags are set on the UI thread; terminalItems is replaced
        /// on the background task.
        /// </summary>
        private void UpdateCheckableTerminalsCollection(Scout.Plugins.Core.Scopes.ScopeDto[] scopes)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    scopes = scopes ?? new Scout.Plugins.Core.Scopes.ScopeDto[0];

                    var terminals = this.assignedTerminals;

                    if (terminals == null)
                    {
                        this.IsValid = false;
                        return;
                    }
                    // With ShowAllTerminals off, only terminals in the snapshot of ticked ids are
                    // shown, so unticked terminals disappear from the tree.
                    if (this.ShowAllTerminals == false)
                    {
                        terminals = terminals.Where(t => this.initialCheckedTerminals.Contains(t.TerminalId)).ToArray();
                    }

                    var terminalsDict = new Dictionary<int, CheckableTreeItem>();
                    var terminalGroupDict = new Dictionary<int, CheckableTreeItem>();
                    var terminalWithoutGroup = new List<CheckableTreeItem>();
                    var terminalGroupsDict = new Dictionary<int, CheckableTreeItem>();
                    var terminalGroupsWithTerminals = new List<CheckableTreeItem>();
                    var terminalAssignmentsDuplicates = new Dictionary<DeviceId, DeviceId>();
                    var terminalGroupAssignmentsDuplicates = new Dictionary<DeviceId, DeviceId>();
                    var terminalDuplicates = new List<DeviceId>();

                    // A placeholder root, kept only if no scope without a parent turns up below.
                    var terminalsTree = new CheckableTreeItem(Scout.CoreLicenses.Client.Properties.Resources.BasicBindingConfigurationView_RootItemName, null, false)
                    {
                        IsExpanded = true
                    };

                    foreach (var sd in scopes)
                    {
                        if (sd == null) { continue; }

                        // Two separate item sets are built for each scope id, each with its own
                        // linking, so a terminal can be attached in either set.
                        terminalGroupDict[sd.ScopeId] =
                                new CheckableTreeItem(sd.Name, sd, false)
                                {
                                    IsChecked = false,
                                    IsExpanded = false,
                                    IsEnabled = true
                                };

                        terminalGroupsDict[sd.ScopeId] =
                                new CheckableTreeItem(sd.Name, sd, false)
                                {
                                    IsChecked = false,
                                    IsExpanded = false,
                                    IsEnabled = true
                                };
                    }


                    foreach (var scope in scopes)
                    {
                        if (scope == null) { continue; }

                        CheckableTreeItem item;
                        CheckableTreeItem t;

                        // A scope without a parent becomes the tree root; if several have none,
                        // the last one in the list wins.
                        if (scope.ParentId == null)
                        {
                            terminalsTree = terminalGroupDict[scope.ScopeId];
                        }
                        else
                        {

                            // A child is linked only when both it and its parent id are known. A
                            // scope whose parent is missing stays out of the tree. The second set
                            // is linked only when the first one was.
                            if (terminalGroupDict.TryGetValue(scope.ScopeId, out item))
                            {
                                if (terminalGroupDict.TryGetValue(scope.ParentId.Value, out t))
                                {
                                    t.Items.Add(item);

                                    if (terminalGroupsDict.TryGetValue(scope.ScopeId, out item))
                                    {
                                        if (terminalGroupsDict.TryGetValue(scope.ParentId.Value, out t))
                                        {
                                            t.Items.Add(item);
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // Null entries are skipped and terminals are added in SerialId order, so each
                    // scope lists its terminals sorted that way.
                    foreach (var terminal in terminals.Where(terminal => terminal != null).OrderBy(terminal => terminal.DeviceId.SerialId))
                    {
                        if (terminal == null) continue;

                        var terminalItem = new CheckableTreeItem(
                            string.Format(EventMessageTemplates.TreeNodeName,
                            terminal.DeviceId.SerialId,
                            DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)),
                            terminal,
                            false)
                        {
                            // Ticks come from initialCheckedTerminals, which is the translation's
                            // assignment at first and the user's snapshot after ShowAllTerminals
                            // changes.
                            IsChecked = this.initialCheckedTerminals.Contains(terminal.TerminalId)
                        };

                        bool isDupllicated = terminalAssignmentsDuplicates.ContainsKey(terminal.DeviceId);

                        if (isDupllicated)
                        {
                            terminalGroupsWithTerminals.Add(terminalItem);
                            terminalDuplicates.Add(terminal.DeviceId);

                            terminalGroupAssignmentsDuplicates[terminal.DeviceId] = terminal.DeviceId;
                        }
                        else
                        {
                            terminalWithoutGroup.Add(terminalItem);
                        }

                        // Picks which scope set receives this terminal: the second set when the
                        // DeviceId is in terminalAssignmentsDuplicates, the first set otherwise.
                        var assignedScopesDictionary = isDupllicated ? terminalGroupsDict : terminalGroupDict;

                        var terminalsScopeIds = terminal.ScopesId ?? new int[0];

                        // With several scope ids the terminal is placed under each matching scope
                        // except id 1. A single scope id is used as it is, 1 included. For
                        // example, [1, 5, 7] puts the same item under scopes 5 and 7, while [1]
                        // puts it under scope 1. Ids with no matching scope are ignored.
                        if (terminalsScopeIds.Length > 1)
                        {
                            foreach (var scopeId in terminalsScopeIds)
                            {
                                CheckableTreeItem scope;
                                if (scopeId == 1) continue;
                                if (assignedScopesDictionary.TryGetValue(scopeId, out scope))
                                {
                                    scope.Items.Add(terminalItem);
                                }
                            }
                        }
                        else if (terminalsScopeIds.Length > 0)
                        {
                            CheckableTreeItem scope;
                            if (assignedScopesDictionary.TryGetValue(terminalsScopeIds[0], out scope))
                            {
                                scope.Items.Add(terminalItem);
                            }
                        }

                        // A repeated TerminalId makes Add throw. The catch below then marks the
                        // tree invalid and no new tree is published.
                        terminalsDict.Add(terminal.TerminalId, terminalItem);
                    }

                    // Only the first scope set is pruned, and the returned list is not used here.
                    this.RemoveEmptyScopes(terminalGroupDict);

                    var newTerminals = new ObservableCollection<CheckableTreeItem>();
                    newTerminals.Add(terminalsTree);

                    this.terminalItems = terminalsDict;

                    // The collection bound to the view and the validity flags are set on the UI
                    // thread. Save is then re-evaluated now that terminalsLoaded is true.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        this.Terminals = newTerminals;
                        this.terminalTreeValid = true;
                        this.IsValid = true;
                        this.terminalsLoaded = true;
                        this.SaveCommand.RaiseCanExecuteChanged();
                    });
                }
                catch (Exception ex)
                {

                    LogManager.ExceptionLog.ErrorException(ex);
                    // IsValid reads terminalTreeValid, so setting it false here keeps Save
                    // disabled until a later load succeeds.
                    this.terminalTreeValid = false;
                    this.IsValid = false;
                    ThreadExtensions.BeginInvokeInUiThread(() => this.SaveCommand.RaiseCanExecuteChanged());
                }
                finally
                {
                    // Runs on the background thread and may run before the queued UI update above
                    // executes.
                    this.IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Repeatedly removes scopes with no children from every parent, until a whole pass removes
        /// nothing. Removing a leaf can empty its parent, which then goes on the next pass. For
        /// example, if A holds only the empty B: pass one removes B from A, pass two removes A from
        /// its parents, and pass three removes nothing. It returns the scopes that still have
        /// children.
        /// </summary>
        private List<CheckableTreeItem> RemoveEmptyScopes(Dictionary<int, CheckableTreeItem> scopesDictionary)
        {
            bool itemsRemoved;
            List<CheckableTreeItem> scopes;
            var itemsToProcess = new List<CheckableTreeItem>(scopesDictionary.Count);

            foreach (var pair in scopesDictionary)
            {
                itemsToProcess.Add(pair.Value);
            }

            do
            {
                itemsRemoved = false;

                scopes = new List<CheckableTreeItem>();

                foreach (var scope in itemsToProcess)
                {
                    if (scope == null) { continue; }

                    if (scope.Items.Count == 0)
                    {
                        // Iterates over a copied array, so the loop is not disturbed by changes
                        // that removal may make to Parents. A scope with no parents, such as the
                        // root, simply drops out of the list.
                        foreach (var parent in scope.Parents.ToArray())
                        {
                            if (parent != null)
                            { parent.Items.Remove(scope); }
                        }
                        itemsRemoved = true;

                        continue;
                    }

                    scopes.Add(scope);
                }

                // Only scopes that kept children are checked on the next pass.
                itemsToProcess = scopes;
            }

            while (itemsRemoved);

            return scopes;
        }
        /// <summary>
        /// Only signals the choice with a true result; the edited translation is assembled
        /// separately by GetGatewayTranslation. Does nothing if no one listens.
        /// </summary>
        private void OnSaveCommand()
        {
            var handler = this.Completed;

            if (handler != null)
            {
                handler(this, new DialogResultEventArgs(true));
            }
        }

        /// <summary>
        /// Signals a false result, or does nothing if no one listens.
        /// </summary>
        private void OnCancelComand()
        {
            var handler = this.Completed;

            if (handler != null)
            {
                handler(this, new DialogResultEventArgs(false));
            }
        }

        public DelegateCommand SaveCommand
        {
            get
            {
                return saveCommand;
            }
            private set
            {
                saveCommand = value;
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
            private set
            {
                cancelCommand = value;
            }
        }

        /// <summary>
        /// The OK button is bound to SaveCommand, so it follows OnCanSaveCommand's enabled state.
        /// </summary>
        private IEnumerable<DialogButton> GetFooterButtons()
        {
            return new[]
            {
                DialogButton.CreateOkButton(this.SaveCommand),
                DialogButton.CreateCancelButton(this.CancelCommand)
            };
        }

        /// <summary>
        /// Save depends on the editors' validity and on the terminals tree having been loaded. A
        /// missing name or an empty set of ticked terminals does not disable it.
        /// </summary>
        private bool OnCanSaveCommand()
        {
            // terminalsLoaded guards against saving before the first tree has been published;
            // later reloads do not clear it.
            return this.IsValid && this.terminalsLoaded;
        }

        /// <summary>
        /// A missing editor or edit view counts as valid. The result is true only when the terminal
        /// tree was built and every present editor view model reports valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                var isValid = true;

                // The fields are read into locals once, so each check and the read after it see
                // the same object.
                var protocolConfigurationInfo = this.protocolConfigurationInfo;

                if (protocolConfigurationInfo != null && protocolConfigurationInfo.ViewModel != null)
                {
                    isValid &= protocolConfigurationInfo.ViewModel.IsValid;
                }

                var channelConfigurationInfo = this.channelConfigurationInfo;

                if (channelConfigurationInfo != null && channelConfigurationInfo.ViewModel != null)
                {
                    isValid &= channelConfigurationInfo.ViewModel.IsValid;
                }

                // A failed tree build makes the dialog invalid even if both editors are valid.
                isValid &= this.terminalTreeValid;

                return isValid;
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings
        {
            get;
            private set;
        }

        public DialogFooterSettings FooterSettings
        {
            get;
            private set;
        }

        /// <summary>
        /// Called after each editor swap so the buttons re-query their can-execute state.
        /// </summary>
        private void RaiseCommands()
        {
            this.SaveCommand.RaiseCanExecuteChanged();

            this.CancelCommand.RaiseCanExecuteChanged();
        }
    }
}
