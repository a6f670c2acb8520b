/*
 * Holds one gateway translation for display and editing: its identity, protocol and channel type
 * ids, name, description, protocol and channel configurations and terminal list, together with its
 * edit or run status and state. Setters raise change notifications, including for derived
 * properties such as StatusIcon, StatusToolTip, ProtocolName and ChannelName, which are computed
 * on each read. Assigning a configuration looks up an editor by the current type id and queues the
 * display text on the UI thread, so the type ids must be set before the configurations. The
 * constructor and Update keep that order. GetTranslation turns the model back into a
 * GatewayTranslation, and Update copies the values of another instance into this one.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Channel;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations
{
    /// <summary>
    /// Модель представления перевода шлюза
    /// </summary>
    public class GatewayTranslationViewModel : ViewModelBase
    {
        private GatewayTranslationStatus _status;
        private static readonly Uri _addedIcon = new Uri(@"/Shared/Images/CreatedRow_22x22.png", UriKind.Relative);
        private static readonly Uri _deletedIcon = new Uri(@"/Shared/Images/DeletedRow_22x22.png", UriKind.Relative);
        private static readonly Uri _editedIcon = new Uri(@"/Shared/Images/EditedRow_22x22.png", UriKind.Relative);
        private static readonly Uri _startingIcon = new Uri(@"/Shared/Images/Loading_22x22.png", UriKind.Relative);
        private static readonly Uri _stoppingIcon = new Uri(@"/Shared/Images/Unloading_22x22.png", UriKind.Relative);
        private GatewayTranslationStateViewModel _translationState;
        private Guid? _taskId;
        private long _translatedMessagesCount;
        private long _enqueuedMessagesCount;
        private string _name;
        private string _description;
        private bool _isStarted;
        private Guid _translationId;
        private Guid _protocolTypeId;
        private Guid _channelTypeId;
        private string _title;
        private IGatewayTranslationProtocolConfiguration _protocolConfiguration;
        private string _protocolConfigurationDisplayText;
        private IGatewayTranslationChannelConfiguration _channelConfiguration;
        private string _channelConfigurationDisplayText;
        private DeviceId[] _terminals = new DeviceId[0];

        /// <summary>
        /// Инициализирует экземпляр модели представления
        /// </summary>
        public GatewayTranslationViewModel(Guid translationId, Guid protocolTypeId, Guid channelTypeId, string translationName, string translationDescription, 
            IGatewayTranslationProtocolConfiguration protocolConfiguration, IGatewayTranslationChannelConfiguration channelConfiguration, 
            DeviceId[] terminals) 
            : this(protocolTypeId, channelTypeId, translationName, translationDescription, protocolConfiguration, channelConfiguration, terminals)
        {
            // This runs after the chained constructor has set everything else. The private setter
            // raises TranslationId only when the id actually differs from the default empty Guid.
            TranslationId = translationId;
        }

        /// <summary>
        /// Инициализирует экземпляр перевода шлюза
        /// </summary>
        public GatewayTranslationViewModel(Guid protocolTypeId, Guid channelTypeId, string translationName,
            string translationDescription, IGatewayTranslationProtocolConfiguration protocolConfiguration,
            IGatewayTranslationChannelConfiguration channelConfiguration, DeviceId[] terminals) 
        {
            _terminals = new DeviceId[0];
            Name = translationName;
            Description = translationDescription;
            // ChannelTypeId and ProtocolTypeId are set before the configurations because the
            // configuration setters use them to pick an editor for the display text.
            ChannelTypeId = channelTypeId;
            ProtocolTypeId = protocolTypeId;
            ProtocolConfiguration = protocolConfiguration;
            ChannelConfiguration = channelConfiguration;
            // A null array is accepted here; per the property's doc comment, null means all
            // terminals.
            Terminals = terminals;

            // In a newly built instance the state is always null at this point, so every
            // translation starts in the Stopped state.
            if (TranslationState == null)
                TranslationState = new GatewayTranslationStateViewModel(GatewayTranslationState.Stopped);
        }

        /// <summary>
        /// Статус перевода
        /// </summary>
        public GatewayTranslationStatus Status
        {
            get { return _status; }
            // There is no equality check, so every assignment notifies. StatusIcon and
            // StatusToolTip are also raised because both are computed from Status.
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
                RaisePropertyChanged("StatusIcon");
                RaisePropertyChanged("StatusToolTip");
            }
        }

        /// <summary>
        /// Состояние перевода
        /// </summary>
        public GatewayTranslationStateViewModel TranslationState
        {
            get { return _translationState; }
            set
            {
                _translationState = value;
                RaisePropertyChanged("TranslationState");
            }
        }

        /// <summary>
        /// Возвращает или задает идентификатор фоновой задачи перевода
        /// </summary>
        public Guid? TaskId
        {
            get { return _taskId; }
            // No change notification is raised, so bindings do not see changes to this value.
            set { _taskId = value; }
        }

        /// <summary>
        /// Количество обработанных сообщений
        /// </summary>
        public long TranslatedMessagesCount
        {
            get { return _translatedMessagesCount; }
            private set
            {
                _translatedMessagesCount = value;
                RaisePropertyChanged("TranslatedMessagesCount");
                RaisePropertyChanged("MessagesCountText");
            }
        }

        /// <summary>
        /// Количество сообщений обработка которых ожидается
        /// </summary>
        public long EnqueuedMessagesCount
        {
            get { return _enqueuedMessagesCount; }
            private set
            {
                _enqueuedMessagesCount = value;
                RaisePropertyChanged("EnqueuedMessagesCount");
                RaisePropertyChanged("MessagesCountText");
            }
        }

        /// <summary>
        /// Текст количества сообщений
        /// </summary>
        public string MessagesCountText
        {
            get
            {
                return string.Format("Получено сообщений: {0}. Обработано сообщений: {1}.", TranslatedMessagesCount, EnqueuedMessagesCount);
            }
        }

        /// <summary>
        /// Возвращает иконку состояния
        /// </summary>
        public Uri StatusIcon
        {
            get
            {
                // A Real status shows no icon, and so does any value without a case below.
                switch (Status)
                {
                    case GatewayTranslationStatus.Real:
                        return null;

                    case GatewayTranslationStatus.Added:
                        return _addedIcon;

                    case GatewayTranslationStatus.Edited:
                        return _editedIcon;

                    case GatewayTranslationStatus.Starting:
                        return _startingIcon;

                    case GatewayTranslationStatus.Stopping:
                        return _stoppingIcon;

                    case GatewayTranslationStatus.Deleted:
                        return _deletedIcon;

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Возвращает текст всплывающей подсказки иконки статуса
        /// </summary>
        public string StatusToolTip
        {
            get
            {
                // Real gives an empty string, while a value without a case gives null.
                switch (Status)
                {
                    case GatewayTranslationStatus.Real:
                        return string.Empty;

                    case GatewayTranslationStatus.Added:
                        return Resources.GatewayTranslation_AddedStatus;

                    case GatewayTranslationStatus.Edited:
                        return Resources.GatewayTranslation_EditedStatus;

                    case GatewayTranslationStatus.Starting:
                        return Resources.GatewayTranslation_StartingStatus;

                    case GatewayTranslationStatus.Stopping:
                        return Resources.GatewayTranslation_StoppingStatus;

                    case GatewayTranslationStatus.Deleted:
                        return Resources.GatewayTranslation_RemovedStatus;

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Имя перевода
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Возвращает или задает описание перевода
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Признак что перевод запущен
        /// </summary>
        public bool IsStarted
        {
            get { return _isStarted; }
            set
            {
                _isStarted = value;
                RaisePropertyChanged("IsStarted");
            }
        }

        /// <summary>
        /// Идентификатор перевода
        /// </summary>
        public Guid TranslationId
        {
            get { return _translationId; }
            private set
            {
                if (_translationId == value)
                    return;
                _translationId = value;
                RaisePropertyChanged("TranslationId");
            }
        }

        /// <summary>
        /// Возвращает имя протоколы
        /// </summary>
        public string ProtocolName
        {
            // The title is looked up again on every read. The ProtocolTypeId setter raises
            // ProtocolName so bound views read it again.
            get { return TranslationProtocolTypeModel.Instance.GetProtocolTitle(ProtocolTypeId); }
        }

        /// <summary>
        /// Возвращает название канала
        /// </summary>
        public string ChannelName
        {
            get { return TranslationChannelTypeModel.Instance.GetChannelTitle(ChannelTypeId); }
        }

        /// <summary>
        /// Возвращает или задает идентификатор типа протокола перевода
        /// </summary>
        public Guid ProtocolTypeId
        {
            get { return _protocolTypeId; }
            set
            {
                // An unchanged id returns early, so Title is not recomputed and no notifications
                // are raised.
                if (_protocolTypeId == value) return;

                _protocolTypeId = value;
                var descriptor = GetTranslationProtocolDescriptor(_protocolTypeId);
                // Title comes from the protocol descriptor. It becomes an empty string when the
                // descriptor lookup returns null or throws, since GetTranslationProtocolDescriptor
                // logs the error and returns null. Update writes _protocolTypeId directly and so
                // does not pass through here.
                Title = descriptor != null ? descriptor.Title : string.Empty;
                RaisePropertyChanged("ProtocolTypeId");
                RaisePropertyChanged("ProtocolName");
            }
        }

        /// <summary>
        /// Возвращает или задает идентификатор типа канала перевода
        /// </summary>
        public Guid ChannelTypeId
        {
            get { return _channelTypeId; }
            private set
            {
                if (_channelTypeId == value) return;

                _channelTypeId = value;
                RaisePropertyChanged("ChannelTypeId");
                RaisePropertyChanged("ChannelName");
            }
        }

        /// <summary>
        /// Возвращает или задает заголовок
        /// </summary>
        public string Title
        {
            get { return _title; }
            private set
            {
                if (_title == value) return;

                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию протокола
        /// </summary>
        public IGatewayTranslationProtocolConfiguration ProtocolConfiguration
        {
            get { return _protocolConfiguration; }
            set
            {
                // The comparison is by reference, so assigning the same instance again does not
                // refresh the display text.
                if (_protocolConfiguration == value) return;

                _protocolConfiguration = value;
                RaisePropertyChanged("ProtocolConfiguration");

                try
                {
                    // The editor is chosen by the ProtocolTypeId current at this moment, so a type
                    // id set after the configuration does not affect the text.
                    IGatewayTranslationProtocolConfigurationEditor configurationEditor =
                        GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(
                            ProtocolTypeId);
                    if (configurationEditor != null)
                    {

                        // The text is computed later on the UI thread, so reading
                        // ProtocolConfigurationDisplayText right after this setter can still
                        // return the previous text. The lambda captures the assigned value rather
                        // than the field. An exception thrown inside it is not caught by the
                        // surrounding try block.
                        ThreadExtensions.BeginInvokeInUiThread(
                            () => ProtocolConfigurationDisplayText = configurationEditor.GetConfigurationDisplayText(value)
                        );
                    }

                    else
                    {
                        ProtocolConfigurationDisplayText = null;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the editor lookup are logged, and the display text is cleared
                    // rather than left stale.
                    LogManager.ExceptionLog.ErrorException(ex);
                    ProtocolConfigurationDisplayText = null;
                }
            }
        }


        /// <summary>
        /// Возвращает текстовое представление конфигурации протокола
        /// </summary>
        public string ProtocolConfigurationDisplayText
        {
            get { return _protocolConfigurationDisplayText; }
            private set
            {
                _protocolConfigurationDisplayText = value;
                // This always notifies, even when the text is unchanged.
                RaisePropertyChanged("ProtocolConfigurationDisplayText");
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию канала
        /// </summary>
        public IGatewayTranslationChannelConfiguration ChannelConfiguration
        {
            get { return _channelConfiguration; }
            set
            {
                // Same pattern as ProtocolConfiguration: a reference-equality early return, an
                // editor chosen by the current ChannelTypeId, and the text set asynchronously on
                // the UI thread.
                if (_channelConfiguration == value) return;

                _channelConfiguration = value;
                RaisePropertyChanged("ChannelConfiguration");

                try
                {
                    IGatewayTranslationChannelConfigurationEditor configurationEditor =
                        GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(
                            ChannelTypeId);
                    if (configurationEditor != null)
                    {

                        // For a Scout3 channel, the editor returns the host:port text, or null if
                        // the configuration has another type.
                        ThreadExtensions.BeginInvokeInUiThread(
                            () => ChannelConfigurationDisplayText = configurationEditor.GetConfigurationDisplayText(value)
                        );
                    }

                    else
                    {
                        ChannelConfigurationDisplayText = null;
                    }
                }
                catch (Exception ex)
                {
                    // Lookup failures are logged, and the channel display text is cleared.
                    LogManager.ExceptionLog.ErrorException(ex);
                    ChannelConfigurationDisplayText = null;
                }
            }
        }


        /// <summary>
        /// Возвращает текстовое представление конфигурации канала
        /// </summary>
        public string ChannelConfigurationDisplayText
        {
            get { return _channelConfigurationDisplayText; }
            private set
            {
                _channelConfigurationDisplayText = value;
                RaisePropertyChanged("ChannelConfigurationDisplayText");
            }
        }

        /// <summary>
        /// Возвращает или задает идентификаторы абонентских устройств, которые транслируются (null -- все)
        /// </summary>
        public DeviceId[] Terminals
        {
            get { return _terminals; }
            set 
            { 
                // The array is stored as given, without a copy, so later changes to it by the
                // caller show through here. Null is allowed.
                _terminals = value;
                RaisePropertyChanged("Terminals");
            }
        }

        /// <summary>
        /// Возвращает макет перевода
        /// </summary>
        public GatewayTranslation GetTranslation()
        {
            // Builds the GatewayTranslation that is sent back out. Name and Description are
            // combined into a single Name by TranslationDescriptionHelper. The configuration
            // objects are passed by reference.
            return new GatewayTranslation
            {
                Id = TranslationId,
                Name = TranslationDescriptionHelper.MergeNameAndDescription(Name, Description),
                ProtocolTypeId = ProtocolTypeId,
                ChannelTypeId = ChannelTypeId,
                ProtocolConfiguration = ProtocolConfiguration,
                ChannelConfiguration = ChannelConfiguration,
                Terminals = _terminals ?? new DeviceId[0] 
            };
        }

        /// <summary>
        /// Обновляет значения модели
        /// </summary>
        public void Update(GatewayTranslationViewModel translation)
        {
            // A null source leaves this instance unchanged. Status, TranslationState, TaskId and
            // TranslationId are never copied.
            if (translation == null)
                return;

            // Name, Description and the type ids are written straight to their fields, which skips
            // per-property notifications and the Title recomputation in the ProtocolTypeId setter.
            // RaiseAllPropertiesChanged announces them at the end.
            _name = translation.Name;
            _description = translation.Description;
            // The type ids must be copied before the configurations below, because those setters
            // look up their editors by ChannelTypeId and ProtocolTypeId.
            _channelTypeId = translation.ChannelTypeId;
            _protocolTypeId = translation.ProtocolTypeId;

            ProtocolConfiguration = translation.ProtocolConfiguration;
            ChannelConfiguration = translation.ChannelConfiguration;
            // ToArray gives this instance its own copy, so later edits to the source array do not
            // show up here. Null stays null.
            Terminals = translation.Terminals != null ? translation.Terminals.ToArray() : null;

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Возвращает дескриптор протокола перевода
        /// </summary>
        private static IGatewayTranslationProtocolDescriptor GetTranslationProtocolDescriptor(Guid protocolTypeId)
        {
            // Wraps the descriptor lookup so a throwing controller yields null, which the
            // ProtocolTypeId setter turns into an empty Title.
            try
            {
                return GatewayTranslationProtocolDescriptionController.Instance.GetDescriptor(protocolTypeId);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
                return null;    
            }
        }

        /// <summary>
        /// Возвращает текстовое представление перевода
        /// </summary>
        public override string ToString()
        {
            // Null display texts concatenate as empty strings. For example, a null protocol text
            // with the channel text Адрес: "gw:8000" gives " @ Адрес: "gw:8000"", and both null
            // give " @ ".
            return ProtocolConfigurationDisplayText + @" @ " + ChannelConfigurationDisplayText;
        }
    }
}
