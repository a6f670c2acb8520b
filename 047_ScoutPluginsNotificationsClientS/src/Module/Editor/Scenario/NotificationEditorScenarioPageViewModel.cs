/*
 * Backs the scenario page of the notification editor, where a list of messages is edited and each
 * message is bound to a channel with its own template and addressee set. The constructor builds
 * the two modes (content and addressees), the tag palette and the current user's account and
 * culture data. Init then loads addressee groups, channels, accounts and drivers in a chain of
 * callbacks, and fills Messages either from the incoming scenario or with one default message. At
 * any time there is one live content editor and one shared addressee editor; changing
 * SelectedMessage writes their state back into the old message and loads the new one. Setters and
 * child events end in Validate, which recomputes page validity, text and command availability, and
 * GetScenario turns the edited state back into a scenario DTO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees;
using Scout.Plugins.Core.Notifications.Api.v0.Channels;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Api;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
    /// <summary>
    /// Implements the page interface partly through explicit members that forward to ViewModelBase.
    /// The editor host therefore sees the same validity, text and busy state that Validate and Init
    /// maintain.
    /// </summary>
    public class NotificationEditorScenarioPageViewModel : ViewModelBase, INotificationEditorPageViewModel
    {
        /// <summary>
        /// Both brushes are static, so one instance of each is shared by every page, and they hold
        /// the same ARGB value.
        /// </summary>
        private readonly static SolidColorBrush _gridSplitterBackground = new SolidColorBrush(Color.FromArgb(255, 206, 220, 237));

        private readonly static SolidColorBrush _tagPanelBackground = new SolidColorBrush(Color.FromArgb(255, 206, 220, 237));

        /// <summary>
        /// Messages of the scenario passed to the constructor. Null means a new scenario, and Init
        /// then creates one default message instead of loading these.
        /// </summary>
        private readonly IReadOnlyList<NotificationScenarioMessageDto> _initialMessages;

        /// <summary>
        /// Virtual addressees of the incoming scenario, converted once with fresh Guids. Saved
        /// messages refer to them by list index, and Init maps those indexes to these Guids.
        /// </summary>
        private readonly IReadOnlyList<NotificationEditorVirtualAddressee> _initialVirtualAddressees;

        private ObservableCollection<NotificationEditorMessageViewModel> _messages;

        private NotificationEditorMessageViewModel _selectedMessage;

        private NotificationEditorScenarioModeViewModel _selectedMode;

        private FrameworkElement _messageContentView;

        /// <summary>
        /// Content editor of the selected message, recreated by OpenMessageContent on each
        /// selection change. It is null when nothing is selected or when no editor exists for the
        /// channel type.
        /// </summary>
        private INotificationMessageViewModel _messageContentViewModel;

        private bool _isMessageContentVisible;

        private FrameworkElement _messageAddresseesView;

        /// <summary>
        /// Single addressee editor shared by all messages, created only once Init's data has
        /// loaded. Before that it is null, and the ?. calls that feed it do nothing.
        /// </summary>
        private NotificationEditorMessageAddresseesViewModel _messageAddresseesViewModel;

        private bool _isMessageAddresseesVisible;

        private ObservableCollection<ViewModelBase> _tags;

        /// <summary>
        /// Channels loaded by Init. The field is null until then, which keeps AddMessageCommand
        /// disabled.
        /// </summary>
        private IReadOnlyList<NotificationEditorChannelViewModel> _initialChannels;

        /// <summary>
        /// Tag descriptors for the trigger type, passed to each content editor that
        /// OpenMessageContent creates.
        /// </summary>
        private readonly NotificationTagContext _tagContext;

        /// <summary>
        /// Default content from the trigger-type editor; stays null when no editor is registered
        /// for the trigger type.
        /// </summary>
        private readonly NotificationMessageDefaultContent _defaultMessageContent;

        /// <summary>
        /// Current user's time zone and cultures, read in the constructor and given to each newly
        /// created message. Loaded messages keep their own saved values instead.
        /// </summary>
        private readonly string _timezoneOlsonId;

        private readonly string _culture;

        private readonly string _uiCulture;

        /// <summary>
        /// Account of the current session, passed to the addressee editor; null when there is no
        /// session.
        /// </summary>
        private readonly NotificationAccountViewModel _account;

        public SolidColorBrush GridSplitterBackground
        {
            get { return _gridSplitterBackground; }
        }

        public SolidColorBrush TagPanelBackground
        {
            get { return _tagPanelBackground; }
        }

        public Brush BorderBrush
        {
            get { return NotificationModuleColors.LineBrush; }
        }

        public ObservableCollection<NotificationEditorMessageViewModel> Messages
        {
            get { return _messages; }
            private set
            {
                _messages = value;
                RaisePropertyChanged(nameof(Messages));
            }
        }

        /// <summary>
        /// The setter first saves the content and addressee editors into the old message, because
        /// OpenMessageContent then replaces the content editor and reloads the shared addressee
        /// editor. Reversing the order would lose the old message's edits.
        /// </summary>
        public NotificationEditorMessageViewModel SelectedMessage
        {
            get { return _selectedMessage; }
            set
            {
                NotificationEditorMessageViewModel oldViewModel = _selectedMessage;
                if (oldViewModel != null)
                {
                    SaveMessageContent(oldViewModel);
                }
                _selectedMessage = value;
                RaisePropertyChanged(nameof(SelectedMessage));
                if (value != null)
                {
                    OpenMessageContent(value);
                }
                else
                {
                    OpenMessageContent(null);
                }
                Validate();
            }
        }

        public ObservableCollection<NotificationEditorScenarioModeViewModel> Modes { get; }

        /// <summary>
        /// Changing mode re-runs Validate. Validate sets IsMessageContentVisible and
        /// IsMessageAddresseesVisible from each mode's IsSelected and takes the validation text of
        /// the selected mode, so a mode switch shows its panel only through this call.
        /// </summary>
        public NotificationEditorScenarioModeViewModel SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                _selectedMode = value;
                RaisePropertyChanged(nameof(SelectedMode));
                Validate();
            }
        }

        public FrameworkElement MessageContentView
        {
            get { return _messageContentView; }
            set
            {
                _messageContentView = value;
                RaisePropertyChanged(nameof(MessageContentView));
                Validate();
            }
        }

        public bool IsMessageContentVisible
        {
            get { return _isMessageContentVisible; }
            set
            {
                _isMessageContentVisible = value;
                RaisePropertyChanged(nameof(IsMessageContentVisible));
            }
        }

        public FrameworkElement MessageAddresseesView
        {
            get { return _messageAddresseesView; }
            set
            {
                _messageAddresseesView = value;
                RaisePropertyChanged(nameof(MessageAddresseesView));
                Validate();
            }
        }

        /// <summary>
        /// True only when every non-null mode is touched; it is also true when Modes holds only
        /// nulls. Both modes start touched when the incoming scenario has at least one message, so
        /// an existing scenario counts as touched from the start.
        /// </summary>
        public bool IsContentTouched
        {
            get
            {
                foreach (NotificationEditorScenarioModeViewModel mode in Modes)
                {
                    if (mode != null
                        && !mode.IsTouched)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsMessageAddresseesVisible
        {
            get { return _isMessageAddresseesVisible; }
            set
            {
                _isMessageAddresseesVisible = value;
                RaisePropertyChanged(nameof(IsMessageAddresseesVisible));
            }
        }

        public ObservableCollection<ViewModelBase> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                RaisePropertyChanged(nameof(Tags));
            }
        }

        public DelegateCommand AddMessageCommand { get; }

        public DelegateCommand RemoveMessageCommand { get; }

        public DelegateCommand DefaultContentCommand { get; }

        /// <summary>
        /// Explicit interface members forward to the base class, so the host reads and subscribes
        /// to the state that Validate and Init update on ViewModelBase.
        /// </summary>
        string INotificationEditorPageViewModel.ValidationText
        {
            get { return base.ValidationText; }
        }

        event EventHandler INotificationEditorPageViewModel.IsValidChanged
        {
            add
            {
                base.IsValidChanged += value;
            }
            remove
            {
                base.IsValidChanged -= value;
            }
        }

        event EventHandler INotificationEditorPageViewModel.ValidationTextChanged
        {
            add
            {
                base.ValidationTextChanged += value;
            }
            remove
            {
                base.ValidationTextChanged -= value;
            }
        }

        event EventHandler INotificationEditorPageViewModel.IsBusyChanged
        {
            add
            {
                base.IsBusyChanged += value;
            }
            remove
            {
                base.IsBusyChanged -= value;
            }
        }

        event EventHandler INotificationEditorPageViewModel.Changed
        {
            add
            {
                base.Changed += value;
            }
            remove
            {
                base.Changed -= value;
            }
        }

        /// <summary>
        /// Runs before any server data is available. It prepares commands, modes, tags and user
        /// data, while channels, addressees and messages are filled later by Init.
        /// </summary>
        public NotificationEditorScenarioPageViewModel(Guid triggerType, NotificationScenarioDto scenario)
        {
            _initialMessages = scenario?.Messages;
            // Virtual addressees get new Guids here. A null scenario leaves both initial fields
            // null, and Init then treats the page as a new scenario.
            _initialVirtualAddressees = scenario != null
                ? ConvertVirtualAddressees(scenario.VirtualAdressees)
                : null;
            // Default content comes from the editor registered for the trigger type; without one,
            // _defaultMessageContent stays null.
            INotificationTriggerEditor triggerEditor = NotificationTriggerEditController.Instance.GetEditor(triggerType);
            if (triggerEditor != null)
            {
                _defaultMessageContent = triggerEditor.GetDefaultMessageContent(triggerType);
            }
            AddMessageCommand = new DelegateCommand(AddMessage, CanAddMessage);
            RemoveMessageCommand = new DelegateCommand(RemoveMessage, CanRemoveMessage);
            DefaultContentCommand = new DelegateCommand(SetDefaultContent, CanSetDefaultContent);
            _messages = new ObservableCollection<NotificationEditorMessageViewModel>();
            var modes = new[]
            {
                new NotificationEditorScenarioModeViewModel(Resources.NotificationEditor_MessagesPage_ContentModeTitle),
                new NotificationEditorScenarioModeViewModel(Resources.NotificationEditor_MessagesPage_AddresseeModeTitle),
            };
            // An existing scenario with messages marks both modes touched, so IsContentTouched
            // reports true at once. A new or empty scenario starts with both modes untouched.
            if (scenario?.Messages != null
                && scenario.Messages.Count > 0)
            {
                foreach (NotificationEditorScenarioModeViewModel mode in modes)
                {
                    mode.IsTouched = true;
                }
            }
            Modes = new ObservableCollection<NotificationEditorScenarioModeViewModel>(modes);
            // Modes and Messages must both be assigned before SelectedMode is set, because its
            // setter calls Validate, which reads Modes[0], Modes[1] and Messages.Count. At this
            // point Messages is empty, so the page starts invalid with the no-channels text until
            // Init fills it.
            if (Modes[0] != null)
            {
                Modes[0].IsSelected = true;
            }
            SelectedMode = Modes[0];
            // The tag context is kept for content editors, and its AvailableTags become the tag
            // palette below.
            NotificationTagContext availableTags = NotificationTagDescriptionController.Instance.GetDescriptors(triggerType);
            _tagContext = availableTags;
            IReadOnlyList<NotificationTagDescriptor> availableTagDescriptors = availableTags?.AvailableTags;
            if (availableTagDescriptors != null)
            {
                var tagEditors = new List<ViewModelBase>(availableTagDescriptors.Count);
                foreach (NotificationTagDescriptor tagDescriptor in availableTagDescriptors)
                {
                    if (tagDescriptor == null)
                    {
                        continue;
                    }
                    string tagText = $"[{tagDescriptor.DisplayText}]";
                    IReadOnlyList<NotificationTagPropertyDescriptor> tagProperties = tagDescriptor.Properties
                        ?? new ReadOnlyList<NotificationTagPropertyDescriptor>();
                    // A tag whose only property has the tag's own id is shown as a single
                    // insertable entry under the bracketed tag text, not as a group. For example,
                    // tag X with properties [X] gives one entry (X, X). Tag X with properties [A,
                    // B] gives a group holding entries (X, A) and (X, B).
                    if (tagProperties.Count == 1
                        && tagProperties[0]?.PropertyId == tagDescriptor.TagId)
                    {
                        var tagEditor = new NotificationEditorTagPropertyViewModel(
                            tagDescriptor.TagId,
                            tagDescriptor.TagId,
                            tagText);
                        tagEditors.Add(tagEditor);
                        continue;
                    }
                    // Null property descriptors are skipped, so a group can have fewer children
                    // than Properties.Count. A tag with no properties becomes an empty group.
                    var tagPropertyEditors = new List<NotificationEditorTagPropertyViewModel>(tagProperties.Count);
                    foreach (NotificationTagPropertyDescriptor tagPropertyDescriptor in tagProperties)
                    {
                        if (tagPropertyDescriptor == null)
                        {
                            continue;
                        }
                        var tagPropertyEditor = new NotificationEditorTagPropertyViewModel(
                            tagDescriptor.TagId,
                            tagPropertyDescriptor.PropertyId,
                            tagPropertyDescriptor.DisplayText);
                        tagPropertyEditors.Add(tagPropertyEditor);
                    }
                    var tagEditorViewModel = new NotificationEditorTagViewModel(
                        tagDescriptor.TagId,
                        tagText,
                        new ReadOnlyList<NotificationEditorTagPropertyViewModel>(tagPropertyEditors));
                    tagEditors.Add(tagEditorViewModel);
                }
                Tags = new ObservableCollection<ViewModelBase>(tagEditors);
            }
            else
            {
                // Without descriptors the palette is an empty collection, never null.
                Tags = new ObservableCollection<ViewModelBase>();
            }
            // User data may be missing; each field then stays null, and new messages get a null
            // time zone and cultures.
            UserInfo userInfo = ScoutServerConnection.Instance?.CurrentUser;
            _timezoneOlsonId = userInfo?.TimeZoneOlsonId;
            _culture = userInfo?.CultureName;
            _uiCulture = userInfo?.UiCultureName;
            SessionCookie session = ScoutServerConnection.Instance?.CurrentSession;
            // The account is built only when a session exists; the login comes from user info and
            // may be null.
            _account = session != null
                ? new NotificationAccountViewModel(
                    session.UserId,
                    session.AccountType,
                    session.UserName,
                    userInfo?.Login)
                : null;
        }

        /// <summary>
        /// Replaces the content editor with one for the given message and loads its addressee set
        /// into the shared addressee editor. The view is cleared and the old editor unsubscribed
        /// first, so events from a discarded editor no longer trigger Validate.
        /// </summary>
        private void OpenMessageContent(NotificationEditorMessageViewModel message)
        {
            MessageContentView = null;
            INotificationMessageViewModel oldViewModel = _messageContentViewModel;
            if (oldViewModel != null)
            {
                UnsubscribeViewModel(oldViewModel);
            }
            _messageContentViewModel = null;
            if (message != null)
            {
                _messageAddresseesViewModel?.SetAddresseeSet(message.AddresseeSet);
                // The editor is looked up by channel type. When none is registered or it returns
                // no view info, the content view stays null, and Validate treats content as valid
                // because no editor reports errors.
                NotificationMessageViewInfo viewInfo = NotificationMessageEditController.Instance
                    .GetEditor(message.ChannelTypeId)
                    ?.CreateMessageTemplateView(message.ChannelTypeId, message.Template, _tagContext);
                if (viewInfo != null)
                {
                    INotificationMessageViewModel viewModel = viewInfo.ViewModel;
                    SubscribeViewModel(viewModel);
                    _messageContentViewModel = viewModel;
                    MessageContentView = viewInfo.View;
                }
            }
            else
            {
                // With no selection the addressee editor gets an empty set, so it stops showing
                // the previous message's addressees.
                _messageAddresseesViewModel?.SetAddresseeSet(new NotificationEditorAddresseeSet(
                    new ReadOnlyList<int>(),
                    new ReadOnlyList<int>(),
                    new ReadOnlyList<int>(),
                    new ReadOnlySet<Guid>()));
            }
            Validate();
        }

        /// <summary>
        /// Copies the editors' current state back into the message. Each part is copied only when
        /// its editor exists, so a message whose channel has no content editor keeps its stored
        /// template.
        /// </summary>
        private void SaveMessageContent(NotificationEditorMessageViewModel message)
        {
            if (message == null)
            {
                return;
            }
            INotificationMessageViewModel viewModel = _messageContentViewModel;
            if (viewModel != null)
            {
                message.Template = viewModel.GetMessageTemplate();
            }
            NotificationEditorMessageAddresseesViewModel addresseesViewModel = _messageAddresseesViewModel;
            if (addresseesViewModel != null)
            {
                message.AddresseeSet = addresseesViewModel.GetAddresseeSet();
            }
        }

        /// <summary>
        /// Loads addressee groups, channels, account previews and drivers in that order. Each
        /// request starts in the previous one's callback, so later steps can use earlier results.
        /// Any failed or empty response clears IsBusy, marks the page invalid and ends the chain,
        /// and the remaining requests are not made.
        /// </summary>
        public void Init()
        {
            IsBusy = true;
            NotificationAddresseeGroupsModel.Instance.GetAddresseeGroups().ContinueWithUi(
                delegate (NotificationAddresseeGroupPreviewCollectionResponse addresseeResponse)
                {
                    if (addresseeResponse == null
                        || !addresseeResponse.IsSuccess
                        || addresseeResponse.AddresseeGroups == null)
                    {
                        IsBusy = false;
                        IsValid = false;
                        return;
                    }
                    NotificationChannelsModel.Instance.GetNotificationChannels().ContinueWithUi(
                        delegate (NotificationChannelPreviewCollectionResponse channelResponse)
                        {
                            if (channelResponse == null
                                || !channelResponse.IsSuccess
                                || channelResponse.Channels == null)
                            {
                                IsBusy = false;
                                IsValid = false;
                                return;
                            }

                            ScopesModel.Instance?.RequestAccountPreviews().ContinueWithUi(
                                delegate (AccountPreviewCollectionDto accountResponse)
                                {
                                    if (accountResponse == null
                                        || !accountResponse.IsSuccess
                                        || accountResponse.Accounts == null)
                                    {
                                        IsBusy = false;
                                        IsValid = false;
                                        return;
                                    }
                                    // Null account entries are skipped; the rest are wrapped for
                                    // the addressee editor.
                                    var accounts = new List<NotificationAccountViewModel>(accountResponse.Accounts.Count);
                                    foreach (AccountPreviewDto account in accountResponse.Accounts)
                                    {
                                        if (account != null)
                                        {
                                            accounts.Add(new NotificationAccountViewModel(account.AccountId, account.AccountType, account.Name, account.Login));
                                        }
                                    }

                                    DriversModel.Instance?.GetDrivers(delegate (DriversCollectionViewModel employeeCollection)
                                    {
                                        // Channels are kept both in order, for the add dialog and
                                        // the default message, and by id, to resolve the names of
                                        // saved messages. A repeated id appears twice in the list,
                                        // while the dictionary holds only the last one.
                                        Dictionary<int, NotificationEditorChannelViewModel> channelViewModels = new Dictionary<int, NotificationEditorChannelViewModel>();
                                        List<NotificationEditorChannelViewModel> channelEditors = new List<NotificationEditorChannelViewModel>(channelResponse
                                            .Channels.Count);
                                        foreach (NotificationChannelPreviewDto channel in channelResponse.Channels)
                                        {
                                            if (channel != null)
                                            {
                                                var channelViewModel = new NotificationEditorChannelViewModel(channel.Id, channel.ChannelTypeId, channel.Name);
                                                channelEditors.Add(channelViewModel);
                                                channelViewModels[channel.Id] = channelViewModel;
                                            }
                                        }
                                        _initialChannels = new ReadOnlyList<NotificationEditorChannelViewModel>(channelEditors);

                                        // A missing driver collection gives an empty group list
                                        // rather than null.
                                        IReadOnlyList<DriversGroupViewModel> employeeGroups = employeeCollection?.Groups != null
                                            ? new ReadOnlyList<DriversGroupViewModel>(employeeCollection.Groups)
                                            : new ReadOnlyList<DriversGroupViewModel>();
                                        // The addressee editor is created once and subscribed, so
                                        // its validity changes re-run Validate. It starts from the
                                        // initial virtual addressees, which is what lets saved
                                        // indexes map to the Guids it holds.
                                        var messageAddresseesViewModel = new NotificationEditorMessageAddresseesViewModel(
                                            addresseeResponse.AddresseeGroups,
                                            employeeGroups,
                                            _account,
                                            new ReadOnlyList<NotificationAccountViewModel>(accounts),
                                            _initialVirtualAddressees,
                                            true);
                                        SubscribeViewModel(messageAddresseesViewModel);
                                        _messageAddresseesViewModel = messageAddresseesViewModel;
                                        MessageAddresseesView = new NotificationEditorMessageAddresseesView
                                        {
                                            ViewModel = messageAddresseesViewModel,
                                        };
                                        messageAddresseesViewModel.Init();

                                        IReadOnlyList<NotificationScenarioMessageDto> initialMessages = _initialMessages;
                                        // A null initial list means a new scenario. One message is
                                        // created on the first non-null channel, named with the
                                        // default name followed by the channel type name in
                                        // parentheses. With no channels, Messages stays the empty
                                        // collection from the constructor, and an empty but
                                        // non-null list also yields no messages.
                                        if (initialMessages == null)
                                        {
                                            var messageEditors = new List<NotificationEditorMessageViewModel>();
                                            NotificationEditorChannelViewModel defaultChannel = channelEditors.FirstOrDefault(
                                                delegate (NotificationEditorChannelViewModel channel)
                                                {
                                                    return channel != null;
                                                });
                                            if (defaultChannel != null)
                                            {
                                                var messageEditor = new NotificationEditorMessageViewModel(
                                                    $"{Resources.NotificationEditor_MessagesPage_CreateDialog_DefaultName} ({defaultChannel.TypeName})",
                                                    defaultChannel.Id,
                                                    defaultChannel.Type,
                                                    defaultChannel.Name,
                                                    null,
                                                    null,
                                                    _timezoneOlsonId,
                                                    _culture,
                                                    _uiCulture);
                                                messageEditors.Add(messageEditor);
                                                Messages = new ObservableCollection<NotificationEditorMessageViewModel>(messageEditors);
                                            }
                                        }
                                        else
                                        {
                                            var messageEditors = new List<NotificationEditorMessageViewModel>(initialMessages.Count);
                                            foreach (NotificationScenarioMessageDto initialMessage in initialMessages)
                                            {
                                                if (initialMessage != null)
                                                {
                                                    // The channel name falls back to the id text, so a
                                                    // message whose channel id 7 is not among the loaded
                                                    // channels is listed as "7".
                                                    string channelName = initialMessage.ChannelId.ToString();
                                                    NotificationEditorChannelViewModel channel;
                                                    if (channelViewModels.TryGetValue(initialMessage.ChannelId, out channel)
                                                        && channel != null)
                                                    {
                                                        channelName = channel.Name;
                                                    }
                                                    // Saved virtual addressee indexes are turned back
                                                    // into the Guids assigned in the constructor, while
                                                    // each message keeps its own saved time zone and
                                                    // cultures.
                                                    var messageEditor = new NotificationEditorMessageViewModel(
                                                        initialMessage.Title,
                                                        initialMessage.ChannelId,
                                                        initialMessage.ChannelType,
                                                        channelName,
                                                        initialMessage.Template,
                                                        ConvertAddresseeSet(initialMessage.Addressees, _initialVirtualAddressees),
                                                        initialMessage.TimezoneOlsonId,
                                                        initialMessage.Culture,
                                                        initialMessage.UiCulture);
                                                    messageEditors.Add(messageEditor);
                                                }
                                            }
                                            Messages = new ObservableCollection<NotificationEditorMessageViewModel>(messageEditors);
                                        }
                                        // Selecting the first message opens its editors. Default
                                        // content is applied only for a new scenario, so loaded
                                        // templates are not overwritten.
                                        if (Messages.Count > 0)
                                        {
                                            SelectedMessage = Messages[0];
                                            if (initialMessages == null)
                                            {
                                                SetDefaultContent();
                                            }
                                        }
                                        IsBusy = false;
                                        Validate();
                                    });
                                });
                        });
                });
        }

        private void OnIsValidChanged(object sender, EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Recomputes the page state from the two mode editors and the message list. Each mode is
        /// marked from its editor, but only a selected mode contributes its text; if both were
        /// selected, the addressee text, written later, would win. The selected message gets the
        /// combined verdict, then the whole list is checked. Finally command states are refreshed,
        /// because they depend on SelectedMessage and _initialChannels.
        /// </summary>
        private void Validate()
        {
            bool isValid = true;
            string validationText = string.Empty;
            ObservableCollection<NotificationEditorScenarioModeViewModel> modes = Modes;
            NotificationEditorScenarioModeViewModel contentMode = modes.Count > 0 ? modes[0] : null;
            NotificationEditorScenarioModeViewModel addresseeMode = modes.Count > 1 ? modes[1] : null;
            if (contentMode != null)
            {
                IsMessageContentVisible = contentMode.IsSelected;
                INotificationMessageViewModel contentViewModel = _messageContentViewModel;
                // A null content editor counts as valid, as does a null addressee editor below.
                if (contentViewModel != null
                    && !contentViewModel.IsValid)
                {
                    isValid = false;
                    contentMode.Validate(false, contentViewModel.ValidationText);
                    if (contentMode.IsSelected)
                    {
                        validationText = contentViewModel.ValidationText;
                    }
                }
                else
                {
                    contentMode.Validate(true, string.Empty);
                    if (contentMode.IsSelected)
                    {
                        validationText = string.Empty;
                    }
                }
            }
            if (addresseeMode != null)
            {
                IsMessageAddresseesVisible = addresseeMode.IsSelected;
                NotificationEditorMessageAddresseesViewModel addresseesViewModel = _messageAddresseesViewModel;
                if (addresseesViewModel != null
                    && !addresseesViewModel.IsValid)
                {
                    isValid = false;
                    addresseeMode.Validate(false, addresseesViewModel.ValidationText);
                    if (addresseeMode.IsSelected)
                    {
                        validationText = addresseesViewModel.ValidationText;
                    }
                }
                else
                {
                    addresseeMode.Validate(true, string.Empty);
                    if (addresseeMode.IsSelected)
                    {
                        validationText = string.Empty;
                    }
                }
            }
            NotificationEditorMessageViewModel selectedMessage = SelectedMessage;
            if (selectedMessage != null)
            {
                // Only the selected message is re-validated here; the loop below reads whatever
                // IsValid the other messages report.
                if (isValid)
                {
                    selectedMessage.Validate(true, null);
                }
                else
                {
                    selectedMessage.Validate(false, validationText);
                }
            }
            ObservableCollection<NotificationEditorMessageViewModel> messages = Messages;
            if (isValid)
            {
                // The loop stops at the first invalid message and leaves validationText as set
                // above. An empty list makes the page invalid with the no-channels text, but only
                // when both modes were valid.
                if (messages.Count > 0)
                {
                    foreach (NotificationEditorMessageViewModel message in Messages)
                    {
                        if (message != null
                            && !message.IsValid)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                {
                    validationText = Resources.NotificationEditor_MessagesPage_Validation_NoChannels;
                    isValid = false;
                }
            }
            IsValid = isValid;
            ValidationText = validationText;
            // Refreshing CanExecute here keeps the add, remove and default-content commands in
            // step with the selection and the loaded channels.
            AddMessageCommand?.RaiseCanExecuteChanged();
            RemoveMessageCommand?.RaiseCanExecuteChanged();
            DefaultContentCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled only after Init has loaded at least one channel.
        /// </summary>
        private bool CanAddMessage()
        {
            IReadOnlyList<NotificationEditorChannelViewModel> availableChannels = _initialChannels;
            return availableChannels != null
                && availableChannels.Count > 0;
        }

        /// <summary>
        /// Opens the create dialog over the loaded channels. On confirmation with a chosen channel,
        /// the new message gets the current user's time zone and cultures and is added and
        /// selected, which saves the previous message and opens the new editor. Default content is
        /// then applied. Cancelling, or confirming without a channel, leaves the list unchanged.
        /// </summary>
        private void AddMessage()
        {
            IReadOnlyList<NotificationEditorChannelViewModel> availableChannels = _initialChannels;
            var createDialogViewModel = new NotificationEditorMessageCreateViewModel(availableChannels);
            var createView = new NotificationEditorMessageCreateView
            {
                ViewModel = createDialogViewModel,
            };
            DialogHelper.ShowWindow(
                createView,
                createDialogViewModel,
                delegate (bool? dialogResult)
                {
                    if (dialogResult != true)
                    {
                        return;
                    }
                    NotificationEditorChannelViewModel channel = createDialogViewModel.SelectedChannel;
                    if (channel == null)
                    {
                        return;
                    }
                    var messageEditor = new NotificationEditorMessageViewModel(
                        createDialogViewModel.Name,
                        channel.Id,
                        channel.Type,
                        channel.Name,
                        null,
                        null,
                        _timezoneOlsonId,
                        _culture,
                        _uiCulture);
                    Messages.Add(messageEditor);
                    // Selection must come before SetDefaultContent, which acts on the editor that
                    // this selection opens.
                    SelectedMessage = messageEditor;
                    SetDefaultContent();
                    Validate();
                });
        }

        private bool CanRemoveMessage()
        {
            return SelectedMessage != null;
        }

        /// <summary>
        /// The message is captured before the confirmation dialog, so the one removed is the one
        /// that was selected when the command ran. After removal, the first remaining message is
        /// selected.
        /// </summary>
        private void RemoveMessage()
        {
            NotificationEditorMessageViewModel message = SelectedMessage;
            if (message == null)
            {
                return;
            }
            DialogHelper.ShowQuestion(
                Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText,
                delegate (bool? result)
                {
                    if (result != true)
                    {
                        return;
                    }
                    Messages.Remove(message);
                    if (Messages.Count > 0)
                    {
                        SelectedMessage = Messages[0];
                    }
                    Validate();
                },
                MessageButtons.YesNo,
                Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Unsubscribing first means a second call for the same view model does not attach the
        /// handler twice, so each event runs Validate once. Validity, text and busy changes all
        /// route to Validate.
        /// </summary>
        private void SubscribeViewModel(ViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            UnsubscribeViewModel(viewModel);
            viewModel.IsValidChanged += OnIsValidChanged;
            viewModel.ValidationTextChanged += OnIsValidChanged;
            viewModel.IsBusyChanged += OnIsValidChanged;
        }

        /// <summary>
        /// Same as the ViewModelBase overload, for content editors reached through their interface.
        /// </summary>
        private void SubscribeViewModel(INotificationMessageViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            UnsubscribeViewModel(viewModel);
            viewModel.IsValidChanged += OnIsValidChanged;
            viewModel.ValidationTextChanged += OnIsValidChanged;
            viewModel.IsBusyChanged += OnIsValidChanged;
        }

        private void UnsubscribeViewModel(ViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            viewModel.IsValidChanged -= OnIsValidChanged;
            viewModel.ValidationTextChanged -= OnIsValidChanged;
            viewModel.IsBusyChanged -= OnIsValidChanged;
        }

        /// <summary>
        /// Used when a content editor is replaced in OpenMessageContent, so the discarded editor's
        /// events no longer reach Validate.
        /// </summary>
        private void UnsubscribeViewModel(INotificationMessageViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            viewModel.IsValidChanged -= OnIsValidChanged;
            viewModel.ValidationTextChanged -= OnIsValidChanged;
            viewModel.IsBusyChanged -= OnIsValidChanged;
        }

        private bool CanSetDefaultContent()
        {
            return SelectedMessage != null;
        }

        /// <summary>
        /// Applies the trigger's default content to the open content editor and does nothing when
        /// no editor is open. The content passed may be null when the trigger type had no editor.
        /// </summary>
        private void SetDefaultContent()
        {
            INotificationMessageViewModel viewModel = _messageContentViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.ApplyDefaultContent(_defaultMessageContent);
            Validate();
        }

        /// <summary>
        /// Builds the scenario DTO from the current state. The selected message is saved first,
        /// because its latest edits live only in the open editors. Virtual addressees are read once
        /// and used both for the per-message indexes and for the returned list, so each index
        /// points at the matching entry.
        /// </summary>
        public NotificationScenarioDto GetScenario()
        {
            IReadOnlyList<NotificationEditorVirtualAddressee> virtualAddressees
                = _messageAddresseesViewModel?.GetVirtualAdressees();
            SaveMessageContent(SelectedMessage);
            var messages = new List<NotificationScenarioMessageDto>(Messages.Count);
            foreach (NotificationEditorMessageViewModel messageViewModel in Messages)
            {
                if (messageViewModel != null)
                {
                    var message = new NotificationScenarioMessageDto(
                        messageViewModel.ChannelId,
                        messageViewModel.ChannelTypeId,
                        messageViewModel.Name,
                        messageViewModel.Template,
                        ConvertAddresseeSet(messageViewModel.AddresseeSet, virtualAddressees),
                        messageViewModel.TimezoneOlsonId,
                        messageViewModel.Culture,
                        messageViewModel.UiCulture);
                    messages.Add(message);
                }
            }
            return new NotificationScenarioDto(
                new ReadOnlyList<NotificationScenarioMessageDto>(messages),
                ConvertVirtualAddressees(virtualAddressees));
        }

        /// <summary>
        /// Turns virtual addressee Guids into positions in the given list, in list order. Example:
        /// list [gA, gB, gC] and a message set {gC, gA} give indexes [0, 2]; a Guid not in the list
        /// is dropped. A null set gives null, and a null list gives no indexes.
        /// </summary>
        private NotificationScenarioAddresseeSetDto ConvertAddresseeSet(
            NotificationEditorAddresseeSet addresseeSet,
            IReadOnlyList<NotificationEditorVirtualAddressee> virtualAddressees)
        {
            if (addresseeSet == null)
            {
                return null;
            }
            IReadOnlySet<Guid> virtualAddresseeIds = addresseeSet.VirtualAddresseeIds
                ?? new ReadOnlySet<Guid>();
            var indexes = new List<int>();
            if (virtualAddressees != null)
            {
                for (int i = 0; i < virtualAddressees.Count; i++)
                {
                    NotificationEditorVirtualAddressee virtualAddressee = virtualAddressees[i];
                    if (virtualAddressee != null
                        && virtualAddresseeIds.Contains(virtualAddressee.Id))
                    {
                        indexes.Add(i);
                    }
                }
            }
            return new NotificationScenarioAddresseeSetDto(
                addresseeSet.AddresseeGroupIds,
                addresseeSet.EmployeeIds,
                addresseeSet.AccountIds,
                new ReadOnlyList<int>(indexes));
        }

        /// <summary>
        /// Reverse mapping: each in-range index picks that entry's Guid, while out-of-range indexes
        /// and null entries are skipped. Example: indexes [0, 2, 5] over [gA, gB, gC] give {gA,
        /// gC}, and a repeated index collapses into one Guid.
        /// </summary>
        private NotificationEditorAddresseeSet ConvertAddresseeSet(
            NotificationScenarioAddresseeSetDto addresseeSet,
            IReadOnlyList<NotificationEditorVirtualAddressee> virtualAddressees)
        {
            if (addresseeSet == null)
            {
                return null;
            }
            IReadOnlyList<int> indexes = addresseeSet.VirtualAddresseeIndexes
                ?? new ReadOnlyList<int>();
            var virtualAddresseeIds = new HashSet<Guid>();
            if (virtualAddressees != null)
            {
                foreach (int index in indexes)
                {
                    if (index >= 0
                        && index < virtualAddressees.Count)
                    {
                        NotificationEditorVirtualAddressee virtualAddressee = virtualAddressees[index];
                        if (virtualAddressee != null)
                        {
                            virtualAddresseeIds.Add(virtualAddressee.Id);
                        }
                    }
                }
            }
            return new NotificationEditorAddresseeSet(
                addresseeSet.AddresseeGroupIds,
                addresseeSet.EmployeeIds,
                addresseeSet.AccountIds,
                new ReadOnlySet<Guid>(virtualAddresseeIds));
        }

        /// <summary>
        /// Null entries become empty-string DTOs rather than being dropped, so positions stay
        /// aligned with the indexes written by ConvertAddresseeSet.
        /// </summary>
        private IReadOnlyList<NotificationScenarioVirtualAddresseeDto> ConvertVirtualAddressees(
            IReadOnlyList<NotificationEditorVirtualAddressee> virtualAddressees)
        {
            if (virtualAddressees == null)
            {
                return null;
            }
            var result = new List<NotificationScenarioVirtualAddresseeDto>(virtualAddressees.Count);
            foreach (NotificationEditorVirtualAddressee addressee in virtualAddressees)
            {
                var virtualAddresseeDto = addressee != null
                    ? new NotificationScenarioVirtualAddresseeDto(
                        addressee.Name,
                        addressee.Email,
                        addressee.PhoneNumber)
                    : new NotificationScenarioVirtualAddresseeDto(
                        string.Empty,
                        string.Empty,
                        string.Empty);
                result.Add(virtualAddresseeDto);
            }
            return new ReadOnlyList<NotificationScenarioVirtualAddresseeDto>(result);
        }

        /// <summary>
        /// Each entry gets a new Guid, so these identities last only for this page instance. Null
        /// entries become empty addressees to keep index positions aligned.
        /// </summary>
        private IReadOnlyList<NotificationEditorVirtualAddressee> ConvertVirtualAddressees(
            IReadOnlyList<NotificationScenarioVirtualAddresseeDto> virtualAddressees)
        {
            if (virtualAddressees == null)
            {
                return null;
            }
            var result = new List<NotificationEditorVirtualAddressee>(virtualAddressees.Count);
            foreach (NotificationScenarioVirtualAddresseeDto addressee in virtualAddressees)
            {
                NotificationEditorVirtualAddressee virtualAddressee = addressee != null
                    ? new NotificationEditorVirtualAddressee(
                        Guid.NewGuid(),
                        addressee.Name,
                        addressee.Email,
                        addressee.PhoneNumber)
                    : new NotificationEditorVirtualAddressee(
                        Guid.NewGuid(),
                        string.Empty,
                        string.Empty,
                        string.Empty);
                result.Add(virtualAddressee);
            }
            return new ReadOnlyList<NotificationEditorVirtualAddressee>(result);
        }

        /// <summary>
        /// Inserts the chosen tag property into the open content editor; nothing happens without a
        /// tag or an open editor. For single-property tags the identity is (tag id, tag id), as
        /// built in the constructor.
        /// </summary>
        public void OnTagSelected(NotificationEditorTagPropertyViewModel tag)
        {
            if (tag == null)
            {
                return;
            }
            INotificationMessageViewModel viewModel = _messageContentViewModel;
            if (viewModel == null)
            {
                return;
            }
            var tagIdentity = new NotificationTagPropertyIdentity(tag.TagId, tag.PropertyId);
            viewModel.InsertTag(tagIdentity);
        }
    }
}
