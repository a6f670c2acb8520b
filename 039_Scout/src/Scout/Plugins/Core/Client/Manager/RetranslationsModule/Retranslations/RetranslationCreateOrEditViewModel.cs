/*
 * Backs the dialog that creates or edits a retranslation. It covers the name and description, a
 * channel type and a protocol type (each with a pluggable configuration editor), and a
 * scope-grouped tree of licensed terminals whose check boxes set the assignment. Each terminal can
 * also have its own retranslation ID. The constructor fills everything from the supplied DTOs and
 * starts an asynchronous scope request, after which the tree is built on a background task and
 * published on the UI thread. Switching channel or protocol swaps the embedded editor and forwards
 * its IsValid changes to the Save command. GetEditedRetranslation reads editors, check boxes and
 * retranslation IDs back into a new RetranslationViewModel, and CreateFile exports a JSON task
 * file for a saved retranslation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Newtonsoft.Json;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Devices;
using static Scout.Infrastructure.Logging.LogManager;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.CoreTranslations;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Validation;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    /// <summary>
    /// As an IDialog, Save and Cancel simply raise Completed with true or false, and the footer's
    /// OK and Cancel buttons are bound to those two commands.
    /// </summary>
    public sealed class RetranslationCreateOrEditViewModel : ViewModelBase, IDialog
    {
        #region Private fields

        /// <summary>
        /// The retranslation as it was when the dialog opened; its Id, start state and message
        /// counters pass unchanged into the edited result, and a nonzero Id is what enables the
        /// export command.
        /// </summary>
        private readonly RetranslationViewModel _retranslation;
        /// <summary>
        /// Every tree build starts from this array, filtering and placing its entries, so the tree
        /// can only show terminals that are present here.
        /// </summary>
        private readonly TerminalPreviewDto[] _licensedTerminals;

        /// <summary> Конфигурация окна конфигурации выбранного протокола передачи данных </summary>
        private GatewayTranslationConfigurationViewInfo _protocolEditView;

        /// <summary> Конфигурация окна конфигурации выбранного способа передачи данных в удаленный шлюз </summary>
        private GatewayTranslationConfigurationViewInfo _channelEditView;

        /// <summary> Словарь ID терминалов и их узлов в дереве </summary>
        private Dictionary<int, CheckableTreeItem> _terminals;

        /// <summary>
        /// TerminalIds that start checked in the next tree build; seeded from the original
        /// assignment and refreshed from the current check boxes whenever IsShowingAllTerminals
        /// changes, so switching the filter keeps the user's checks.
        /// </summary>
        private HashSet<int> _assignedTerminalsId;

        /// <summary> Дерево терминалов согласно иерархии областей </summary>
        private ObservableCollection<CheckableTreeItem> _treeTerminals;
        /// <summary>
        /// Backing field of SelectedTerminal; assigning it directly skips loading the terminal's
        /// retranslation ID.
        /// </summary>
        public CheckableTreeItem _selectedTerminal;
        public bool _isTerminal;
        private string _name;
        /// <summary>
        /// Retranslation IDs keyed by device; it can hold entries for terminals not in the current
        /// tree, and duplicate checks run over the whole dictionary, not just the visible nodes.
        /// </summary>
        private Dictionary<DeviceId, RetranslationId> _retranslationTerminalIds;
        private string _retranslationTerminalId;
        public string _validationText;
        private string _description;
        private TranslationChannelTypeViewModel _channelType;
        /// <summary>
        /// Kept apart from _channelType because the GUID passed to the constructor may match no
        /// available channel type; editor lookups in GetEditedRetranslation use this GUID.
        /// </summary>
        private Guid _channelTypeGuid;
        private readonly IEnumerable<TranslationChannelTypeViewModel> _allChannel;
        private FrameworkElement _channelConfigurationView;
        private TranslationProtocolTypeViewModel _protocolType;
        /// <summary>
        /// Same role as _channelTypeGuid for the protocol editor.
        /// </summary>
        private Guid _protocolTypeGuid;
        private readonly IEnumerable<TranslationProtocolTypeViewModel> _allProtocol;
        private FrameworkElement _protocolConfigurationView;
        private bool _isShowingAllTerminals;

        /// <summary> Кнопка "Принять" </summary>
        private readonly DelegateCommand _saveCommand;

        /// <summary> Кнопка "Отменить" </summary>
        private readonly DelegateCommand _cancelCommand;

        /// <summary> Кнопка для создания файла задачи повторной отправки </summary>
        private readonly DelegateCommand _createRepeatSendTaskCommand;

        /// <summary> Событие завершения диалога </summary>
        private EventHandler<DialogResultEventArgs> _completed;

        /// <summary> Параметры заголовка диалогового окна </summary>
        private readonly DialogHeaderSettings _headerSettings;

        /// <summary> Параметры подвала диалогового окна </summary>
        private readonly DialogFooterSettings _footerSettings;

        private bool _isTerminalListUpdating;
        
        /// <summary>
        /// One of the five protocol types admitted into AvailableProtocolTypes, together with the
        /// four ScoutTranslations constants.
        /// </summary>
        private static readonly Guid ScoutVersion3Guid = new Guid("951B522C-D1AB-413A-8291-FDC1C902F7E5");
        #endregion

        #region Public properties

        /// <summary> Дерево терминалов согласно иерархии областей </summary>
        public ObservableCollection<CheckableTreeItem> Terminals
        {
            get { return _treeTerminals; }

            // BuildTerminalsTree replaces the whole collection instead of mutating it, so the
            // bound tree refreshes through this change notification.
            private set
            {
                _treeTerminals = value;
                RaisePropertyChanged("Terminals");
            }
        }

        /// <summary> Текущий выбранный терминал </summary>
        public CheckableTreeItem SelectedTerminal
        {
            get { return _selectedTerminal; }

            set
            {
                _selectedTerminal = value;
                // Selecting a terminal node loads its stored retranslation ID into
                // RetranslationTerminalId, which re-runs that setter's duplicate and format
                // checks; selecting a scope node clears the field without touching the dictionary.
                if (_selectedTerminal.Data is TerminalPreviewDto dto)
                {
                    IsTerminal = true;
                    if (_retranslationTerminalIds.ContainsKey(dto.DeviceId))
                        RetranslationTerminalId = _retranslationTerminalIds[dto.DeviceId].RetranslationlTerminalId;
                    else
                        RetranslationTerminalId = string.Empty;
                }
                else
                {
                    IsTerminal = false;
                    RetranslationTerminalId = string.Empty;
                }

                RaisePropertyChanged("SelectedTerminal");
            }
        }

        /// <summary>
        /// Переменная означает: выбран ли в дереве терминал
        /// </summary>
        public bool IsTerminal
        {
            get { return _isTerminal; }
            set
            {
                _isTerminal = value;
                RaisePropertyChanged("IsTerminal");
            }
        }

        /// <summary>
        /// Имя ретрансляции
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

        /// <summary> ID Терминала ретранслятора на стороне ЦМ </summary>
        public string RetranslationTerminalId
        {
            get { return _retranslationTerminalId; }
            set
            {
                _retranslationTerminalId= value;

                // Every occurrence of the stringEnd resource text is stripped from the input
                // before it is stored or validated.
                if (_retranslationTerminalId.Contains(Manager.Properties.Resources.stringEnd))
                {
                    _retranslationTerminalId = _retranslationTerminalId.Replace(Manager.Properties.Resources.stringEnd, string.Empty);
                }
                // Upserts the ID for the selected terminal, so an empty string is stored as well
                // rather than removing the entry; empty entries are pruned later by UpdateIds.
                if (SelectedTerminal.Data is TerminalPreviewDto dto)
                {
                    if (_retranslationTerminalIds.ContainsKey(dto.DeviceId))
                        _retranslationTerminalIds[dto.DeviceId].RetranslationlTerminalId = _retranslationTerminalId;
                    else
                        _retranslationTerminalIds.Add(dto.DeviceId, 
                            new RetranslationId
                            {
                                RetranslationlTerminalId = _retranslationTerminalId,
                                TerminalId = dto.TerminalId
                            });

                    // Groups the non-empty IDs across all stored terminals and keeps the groups
                    // used more than once; for example devices with serials 100 and 200 both set
                    // to 555 form one group of two, and the message lists both serials.
                    var groups = _retranslationTerminalIds.Where(d => d.Value.RetranslationlTerminalId != string.Empty)
                        .GroupBy(x => x.Value.RetranslationlTerminalId)
                        .Where(s => s.Count() > 1);

                    if (groups.Any())
                    {
                        var stringBuilder = new StringBuilder(50);

                        foreach (var terminal in groups)
                        {
                            foreach (var id in terminal)
                            {
                                stringBuilder.Append(string.Format(Resources.idNumberIsNotNull, id.Key.SerialId));
                            }
                        }

                        IsValid = false;
                        ValidationText = string.Format(
                            Manager.Properties.Resources.
                                RetranslationCreateOrEditView_RepeatingRetranslationIds,
                            stringBuilder);
                    }
                    else
                    {
                        // With no duplicates the state is reset to valid, and a non-empty ID must
                        // then also pass InputValidator.IsSerialIdValid, whose message becomes the
                        // validation text.
                        IsValid = true;
                        ValidationText = string.Empty;
                        if (!string.IsNullOrEmpty(_retranslationTerminalId))
                        {
                            if (!InputValidator.IsSerialIdValid(_retranslationTerminalId, out var messageStr))
                            {
                                IsValid = false;
                                ValidationText = messageStr;
                            }
                        }
                    }
                }

                RaisePropertyChanged("RetranslationTerminalId");
            }
        }

        /// <summary>
        /// Written by the RetranslationTerminalId checks; an empty text is what lets a finished
        /// tree build mark the view model valid.
        /// </summary>
        public string ValidationText
        {
            get { return _validationText; }
            set
            {
                _validationText = value;
                RaisePropertyChanged("ValidationText");
            }
        }

        /// <summary>
        /// Описание ретрансляции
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
        /// Способ передачи ретрансляции
        /// </summary>
        public TranslationChannelTypeViewModel ChannelType
        {
            get { return _channelType; }

            set
            {
                // Assigning the same instance does nothing, so the editor is not rebuilt; a null
                // value is stored but keeps the previous GUID and editor.
                if (_channelType == value)
                    return;
                _channelType = value;
                RaisePropertyChanged("ChannelType");
                if (_channelType != null)
                {
                    _channelTypeGuid = _channelType.ChannelTypeId;
                    UpdateChannelEditView(_channelType.ChannelTypeId);
                }
            }
        }

        /// <summary>
        /// Все способы передачи ретрансляции
        /// </summary>
        public IEnumerable<TranslationChannelTypeViewModel> AvailableChannelTypes
        {
            get { return _allChannel; }
        }

        /// <summary>
        /// Контрол конфигурации с необходимыми параметрами способа
        /// передачи
        /// </summary>
        public FrameworkElement ChannelConfigurationView
        {
            get { return _channelConfigurationView; }

            private set
            {
                _channelConfigurationView = value;
                RaisePropertyChanged("ChannelConfigurationView");
            }
        }

        /// <summary>
        /// Способ протокола ретрансляции
        /// </summary>
        public TranslationProtocolTypeViewModel ProtocolType
        {
            get { return _protocolType; }

            set
            {
                // Same rules as ChannelType: same instance is ignored, null keeps the previous
                // GUID and editor.
                if (_protocolType == value)
                    return;
                _protocolType = value;
                RaisePropertyChanged("ProtocolType");
                if (_protocolType != null)
                {
                    _protocolTypeGuid = _protocolType.ProtocolTypeId;
                    UpdateProtocolEditView(_protocolType.ProtocolTypeId);
                }
            }
        }

        /// <summary>
        /// Все способы протокола ретрансляции
        /// </summary>
        public IEnumerable<TranslationProtocolTypeViewModel> AvailableProtocolTypes
        {
            get { return _allProtocol; }
        }

        /// <summary>
        /// Контрол конфигурации с необходимыми параметрами протокола
        /// передачи
        /// </summary>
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
        /// Переменная означает: отображать ли в дереве все терминалы,
        /// а не только назначенные
        /// </summary>
        public bool IsShowingAllTerminals
        {
            get{ return _isShowingAllTerminals; }
            set
            {
                _isShowingAllTerminals = value;

                // The snapshot is taken before the rebuild because the rebuild replaces every node
                // and takes its check state from this set.
                _assignedTerminalsId = new HashSet<int>();
                if (_terminals != null)
                {
                    foreach (var terminal in _terminals)
                    {
                        // The double negation is true only when IsChecked is true, because both
                        // false and null produce false, so unchecked and indeterminate terminals
                        // are left out.
                        if (!(!terminal.Value.IsChecked ?? true))
                        {
                            if (terminal.Value.Data is TerminalPreviewDto dto)
                            {
                                _assignedTerminalsId.Add(dto.TerminalId);
                            }
                        }
                    }
                }
                // The tree is rebuilt asynchronously, so this property's change notification goes
                // out before the new tree arrives.
                UpdateTerminalsAsync();
                RaisePropertyChanged("IsShowingAllTerminals");
            }
        }

        /// <summary> Кнопка "Принять" </summary>
        public DelegateCommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// Создание файла задачи повторной отправки
        /// </summary>
        public DelegateCommand CreateRepeatSendTaskCommand
        {
            get { return _createRepeatSendTaskCommand; }
        }

        /// <summary> Событие завершения диалога </summary>
        public event EventHandler<DialogResultEventArgs> Completed
        {
            add { this._completed += value; }
            remove { this._completed -= value; }
        }

        /// <summary> Параметры заголовка диалогового окна </summary>
        public DialogHeaderSettings HeaderSettings { get { return _headerSettings; } }

        /// <summary> Параметры подвала диалогового окна </summary>
        public DialogFooterSettings FooterSettings { get { return _footerSettings; } }

        /// <summary>
        /// Идет обновление дерева терминалов
        /// </summary>
        public bool IsTerminalListUpdating
        {
            get
            {
                return _isTerminalListUpdating;
            }

            set
            {
                _isTerminalListUpdating = value;
                RaisePropertyChanged(nameof(IsTerminalListUpdating));
            }
        }

        #endregion
                
        /// <summary>
        /// Initial state is set through the fields rather than the ChannelType and ProtocolType
        /// setters, so each editor is built exactly once with the supplied configuration; a null
        /// configuration makes that editor start from its defaults.
        /// </summary>
        internal RetranslationCreateOrEditViewModel(RetranslationPreviewDto retranslationPreviewDto, bool hasError,
            ErrorColorType errorColor, Guid channelTypeGuid, Guid protocolTypeGuid,
            IGatewayTranslationChannelConfiguration channelConfiguration,
            IGatewayTranslationProtocolConfiguration protocolConfiguration,
            IReadOnlyCollection<int> originalAssignedTerminalIds, TerminalPreviewDto[] allLicensedTerminals,
            IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds,
            ulong retranslatedMessagesCount, ulong enqueuedMessagesCount)
        {
            // Set before the first build so the initial tree shows every licensed terminal.
            _isShowingAllTerminals = true;
            _retranslation = new RetranslationViewModel(retranslationPreviewDto, hasError, errorColor, originalAssignedTerminalIds, 
                retranslatedMessagesCount, enqueuedMessagesCount);

            // Save and Cancel only raise Completed; the edited values are read afterwards through
            // GetEditedRetranslation.
            _saveCommand = new DelegateCommand(
                () => _completed?.Invoke(this,
                    new DialogResultEventArgs(true)),
                CanExecuteSaveCommand);
            
            _cancelCommand = new DelegateCommand(
                () => _completed?.Invoke(this,
                    new DialogResultEventArgs(false)),
                CanExecuteCancelCommand);

            // Export is allowed only for a retranslation with a nonzero Id and while no tree build
            // is running.
            _createRepeatSendTaskCommand = new DelegateCommand(
                CreateFile, 
            () => _retranslation != null && _retranslation.Id != 0 && !IsBusy);
            
            _headerSettings = new DialogHeaderSettings(Properties.Resources.RetranslationCreateOrEditView_Title);
            _footerSettings = new DialogFooterSettings(new[]
            {
                DialogButton.CreateOkButton(SaveCommand, false),
                DialogButton.CreateCancelButton(CancelCommand, false)
            });
            //Тип ретранслятора (способ передачи)
            _allChannel = TranslationChannelTypeModel.Instance.GetChannelTypes();
            // Matches the GUID against the available types; with no match ChannelType stays null
            // while the GUID still selects the editor.
            _channelType = AvailableChannelTypes?.FirstOrDefault(type => type != null && type.ChannelTypeId == channelTypeGuid);

            _channelTypeGuid = channelTypeGuid;
            UpdateChannelEditView(_channelTypeGuid, channelConfiguration);
            //Тип протокола ретранслятора
            var translationProtocolType = TranslationProtocolTypeModel.Instance.GetProtocolTypes();
            // Only the five listed protocol types are offered; a null list from the model leaves
            // AvailableProtocolTypes null and ProtocolType unset.
            List<TranslationProtocolTypeViewModel> scoutProtocolTypes = null;
            if (translationProtocolType != null)
            {
                scoutProtocolTypes = new List<TranslationProtocolTypeViewModel>(translationProtocolType.Length);
                foreach (var type in translationProtocolType)
                {
                    if (type != null)
                    {
                        if (type.ProtocolTypeId == ScoutTranslations.Scout3 ||
                            type.ProtocolTypeId == ScoutTranslations.ScoutOpen2 ||
                            type.ProtocolTypeId == ScoutTranslations.Egts ||
                            type.ProtocolTypeId == ScoutTranslations.EgtsSmaBrd ||
                            type.ProtocolTypeId == ScoutVersion3Guid)
                        {
                            scoutProtocolTypes.Add(type);
                        }
                    }
                }
            }
            _allProtocol = scoutProtocolTypes;
            _protocolType = AvailableProtocolTypes?.FirstOrDefault(type => type != null && type.ProtocolTypeId == protocolTypeGuid);

            _protocolTypeGuid = protocolTypeGuid;
            UpdateProtocolEditView(_protocolTypeGuid, protocolConfiguration);
            //Шапка
            Name = _retranslation.Name;
            Description = _retranslation.Description;
            //Дерево терминалов
            _treeTerminals = new ObservableCollection<CheckableTreeItem>();
            _terminals = new Dictionary<int, CheckableTreeItem>();
            // A null original assignment becomes an empty set, so no terminal starts checked.
            _assignedTerminalsId = new HashSet<int>(originalAssignedTerminalIds ?? new List<int>(0));
            _licensedTerminals = allLicensedTerminals;
            // Starts the first tree build, which finishes later through OnScopesAvailable.
            UpdateTerminalsAsync();
            //id терминала ретранслятора
            _retranslationTerminalIds = new Dictionary<DeviceId, RetranslationId>();
            if (retranslationTerminalIds != null)
                foreach (var id in retranslationTerminalIds)
                {
                    // DTOs are re-keyed by a DeviceId made of serial and device type; two DTOs
                    // with the same pair make Add throw.
                    _retranslationTerminalIds.Add(new DeviceId(id.SerialId, id.DeviceType),
                        new RetranslationId
                        {
                            TerminalId = id.TerminalId,
                            RetranslationlTerminalId = id.RetranslationTerminalId
                        });
                }
        }

        /// <summary>
        /// A missing edit view or view model yields null, which is not false, so it does not block
        /// saving.
        /// </summary>
        private bool CanExecuteSaveCommand()
        {
            // Save depends on IsValid and on the validity of the channel and protocol editors.
            // IsValid is set by the terminal ID checks and the tree build, and re-raised from
            // editor changes.
            return IsValid
                && (_channelEditView?.ViewModel)?.IsValid != false
                && (_protocolEditView?.ViewModel)?.IsValid != false;
        }

        private bool CanExecuteCancelCommand()
        {
            return true;
        }

        /// <summary>
        /// The user picks a path; the file name without extension becomes Name, both period fields
        /// are empty strings, and TerminalIds lists the terminals that were checked before the
        /// dialog opened. For a file batch.rettk, retranslation Id 12 and checked terminals 3 and
        /// 7, the UTF-8 JSON holds Name "batch", RetranslationId 12, two empty period strings and
        /// TerminalIds [3,7].
        /// </summary>
        private void CreateFile()
        {
            if (_retranslation?.Id == null || _retranslation.Id == 0)
                return;
            var terminals = GetAssignedTerminalIds();
            try
            {
                var dlg = new SaveFileDialog
                {
                    DefaultExt = ".rettk",
                    InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    Title = Resources.RetranslationCreateOrEditView_ChooseFileDialog,
                    Filter = Resources.RetranslationCreateOrEditView_CreateFileFilter,
                    FilterIndex = 0,
                    RestoreDirectory = true
                };

                // Cancelling the file dialog writes nothing.
                if (dlg.ShowDialog() != true)
                    return;

                var stringFile = Path.GetFileNameWithoutExtension(dlg.FileName);
                var createOrEditModel = new ExportRequest
                {
                    Name = stringFile,
                    RetranslationId = _retranslation.Id,
                    PeriodBeginUtc = string.Empty,
                    PeriodEndUtc= string.Empty,
                    TerminalIds = terminals.ToList()
                };

                string jsonRetranslation = JsonConvert.SerializeObject(createOrEditModel);
                byte[] buffer = Encoding.UTF8.GetBytes(jsonRetranslation ?? string.Empty);
                File.WriteAllBytes(dlg.FileName, buffer);
            }
            catch (Exception exception)
            {
                // Any failure from the dialog, serialization or file write is logged and goes no
                // further.
                ExceptionLog.ErrorException(Resources.ErrorCreatingRetranslationEmulator, exception);
            }
        }

        /// <summary>
        /// Класс полей значений, необходимых для создания файла задачи повторной отправки
        /// </summary>
        private class ExportRequest
        {
            /// <summary>
            /// Explicit JSON names fix the file's keys independently of the field names.
            /// </summary>
            [JsonProperty("Name")]
            public string Name;

            [JsonProperty("RetranslationId")]
            public int? RetranslationId;

            [JsonProperty("PeriodBeginUtc")]
            public string PeriodBeginUtc;

            [JsonProperty("PeriodEndUtc")]
            public string PeriodEndUtc;

            [JsonProperty("TerminalIds")] 
            public List<int> TerminalIds;
        }

        /// <summary>
        /// Возвращает конфигурацию, собраннную из параметров, указанных в окне
        /// </summary>
        internal RetranslationViewModel GetEditedRetranslation()
        {
            // Returns null when either editor view is missing, no editor is registered for a
            // stored GUID, or any step throws, so callers must treat null as no result. The
            // editors are looked up again by GUID and read their configuration from the views kept
            // since the last type change.
            try
            {
                var channelEditView = _channelEditView;
                var protocolEditView = _protocolEditView;
                if (channelEditView == null || protocolEditView == null)
                    return null;

                var protocolEditor = GatewayTranslationProtocolConfigurationViewController.Instance
                    .GetConfigurationEditor(_protocolTypeGuid);
                if (protocolEditor == null)
                    return null;

                var channelEditor = GatewayTranslationChannelConfigurationViewController.Instance
                    .GetConfigurationEditor(_channelTypeGuid);
                if (channelEditor == null)
                    return null;

                var protocolConfiguration = protocolEditor.GetEditedConfiguration(protocolEditView);
                var channelConfiguration = channelEditor.GetEditedConfiguration(channelEditView);
                // Terminal IDs come from the check boxes of the last built tree; retranslation IDs
                // come after pruning by UpdateIds.
                var assignedTerminals = GetAssignedTerminalIds();
                var retranslationTerminalIds = GetRetranslationTerminalIds();

                // Id, start state and message counters come from the original retranslation;
                // everything else comes from the dialog.
                return new RetranslationViewModel(_retranslation.Id,
            _retranslation.IsStarted, Name, Description, channelConfiguration, _channelTypeGuid,
                    protocolConfiguration, _protocolTypeGuid,
                    assignedTerminals, retranslationTerminalIds, _retranslation.RetranslatedMessagesCount, _retranslation.EnqueuedMessagesCount);
            }
            catch (Exception exception)
            {
                ExceptionLog.ErrorException(exception);
                return null;
            }
        }

        /// <summary>
        /// Prunes the stored IDs through UpdateIds, then turns every remaining entry into a DTO,
        /// including entries for terminals outside the current tree; the pruning changes
        /// _retranslationTerminalIds itself.
        /// </summary>
        private IReadOnlyCollection<RetranslationTerminalIdDto> GetRetranslationTerminalIds()
        {
            UpdateIds(Terminals);
            var retranslationTerminalIds = new List<RetranslationTerminalIdDto>(_retranslationTerminalIds.Count);
            foreach (var key in _retranslationTerminalIds)
            {
              var dtoTemp = new RetranslationTerminalIdDto(key.Value.TerminalId, key.Value.RetranslationlTerminalId,
                    key.Key.SerialId, key.Key.DeviceType           );
              retranslationTerminalIds.Add(dtoTemp);
            }

            return retranslationTerminalIds;
        }

        /// <summary>
        /// Walks the tree recursively, treating terminal nodes as leaves and visiting the children
        /// of every other node. For a terminal in the tree, an entry whose retranslation ID is
        /// empty or equal to the terminal's own serial is removed: serial 123 with ID 123 is
        /// dropped, 123 with 456 kept. A terminal shown under several scopes is met again, but its
        /// entry is already gone by then.
        /// </summary>
        private void UpdateIds (ObservableCollection<CheckableTreeItem> terminals)
        {
            foreach (var node in terminals)
            {
                if (node.Data is TerminalPreviewDto dto)
                {
                    if (dto != null && _retranslationTerminalIds.ContainsKey(dto.DeviceId))
                    {
                        var retranslationId = _retranslationTerminalIds[dto.DeviceId];
                        if (retranslationId.RetranslationlTerminalId == string.Empty
                            || dto.DeviceId.SerialId == retranslationId.RetranslationlTerminalId)
                        {
                            _retranslationTerminalIds.Remove(dto.DeviceId);
                        }
                    }
                }
                else
                {
                    UpdateIds(node.Items);
                }
            }
        }

        /// <summary>
        /// Обновить редактор способа передачи ретрансляции
        /// </summary>
        private void UpdateChannelEditView(Guid channelType, IGatewayTranslationChannelConfiguration channelConfiguration = null)
        {
            // Detaches this view model from the outgoing editor first, so a replaced editor can no
            // longer trigger the Save command.
            try
            {
                if (_channelEditView != null)
                {
                    if (_channelEditView.ViewModel != null)
                        _channelEditView.ViewModel.PropertyChanged -= OnChannelViewModelPropertyChanged;
                }

                var channelEditView = GatewayTranslationChannelConfigurationViewController.Instance
                    .GetConfigurationEditor(channelType);

                if (channelEditView != null)
                {
                    // A supplied configuration, passed only by the constructor, is shown as is; a
                    // type change passes null and the editor starts from its default
                    // configuration.
                    channelConfiguration = channelConfiguration ?? channelEditView.CreateDefaultConfiguration();
                    var editView = channelEditView.GetEditView(channelConfiguration);
                    if (editView != null)
                    {
                        _channelEditView = editView;
                        ChannelConfigurationView = editView.View;
                        if (editView.ViewModel != null)
                        {
                            // Removing before adding keeps exactly one subscription even if the
                            // same view model instance comes back.
                            editView.ViewModel.PropertyChanged -= OnChannelViewModelPropertyChanged;
                            editView.ViewModel.PropertyChanged += OnChannelViewModelPropertyChanged;
                        }
                    }
                    else
                    {
                        // With no view for this type both fields are cleared, which makes
                        // GetEditedRetranslation return null until a working channel type is
                        // chosen.
                        _channelEditView = null;
                        ChannelConfigurationView = null;
                    }
                }
                else
                {
                    _channelEditView = null;
                    ChannelConfigurationView = null;
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and leave no channel editor shown.
                ExceptionLog.ErrorException(exception);
                _channelEditView = null;
                ChannelConfigurationView = null;
            }

            // Runs on every path so all three commands re-evaluate against the new editor.
            RaiseChangedValue();
        }

        private void OnChannelViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsValid changes are forwarded: the notification is re-raised under this view
            // model's IsValid name and the Save command is re-queried.
            if (e != null && e.PropertyName == "IsValid")
            {
                RaisePropertyChanged("IsValid");
                _saveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Same sequence as UpdateChannelEditView for the protocol editor, with its own handler so
        /// the two subscriptions are managed independently.
        /// </summary>
        private void UpdateProtocolEditView(Guid protocolType, IGatewayTranslationProtocolConfiguration protocolConfiguration = null)
        {
            try
            {
                if (_protocolEditView != null)
                {
                    if (_protocolEditView.ViewModel != null)
                        _protocolEditView.ViewModel.PropertyChanged -= OnProtocolViewModelPropertyChanged;
                }
                
                var protocolEditView = GatewayTranslationProtocolConfigurationViewController.Instance
                    .GetConfigurationEditor(protocolType);
                if (protocolEditView != null)
                {
                    protocolConfiguration = protocolConfiguration ?? protocolEditView.CreateDefaultConfiguration();
                    var editView = protocolEditView.GetEditView(protocolConfiguration);
                    if (editView != null)
                    {
                        _protocolEditView = editView;
                        ProtocolConfigurationView = editView.View;
                        if (editView.ViewModel != null)
                        {
                            editView.ViewModel.PropertyChanged -= OnProtocolViewModelPropertyChanged;
                            editView.ViewModel.PropertyChanged += OnProtocolViewModelPropertyChanged;
                        }
                    }
                    else
                    {
                        _protocolEditView = null;
                        ProtocolConfigurationView = null;
                    }
                }
                else
                {
                    _protocolEditView = null;
                    ProtocolConfigurationView = null;
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.ErrorException(exception);
                _protocolEditView = null;
                ProtocolConfigurationView = null;
            }

            RaiseChangedValue();
        }

        private void OnProtocolViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName == "IsValid")
            {
                RaisePropertyChanged("IsValid");
                _saveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Marks the view model busy, which disables export, and requests the scope list; the tree
        /// is built in OnScopesAvailable when the answer arrives.
        /// </summary>
        private void UpdateTerminalsAsync()
        {
            IsBusy = true;
            IsTerminalListUpdating = true;
            ScopesModel.Instance.RequestGetAvailableScopes(OnScopesAvailable);
        }

        /// <summary>
        /// Обработчик события получения списка доступных регионов
        /// </summary>
        private void OnScopesAvailable(ScopeDtoCollection scopesCollection)
        {
            // A null answer leaves the current tree in place and clears IsBusy.
            if (scopesCollection == null)
            {
                IsBusy = false;
                return;
            }

            // The build runs on a thread-pool task; a failure is logged and marks the view model
            // invalid, and the finally block clears both busy flags and re-queries export whether
            // or not the build succeeded.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    BuildTerminalsTree(scopesCollection.Scopes);
                }
                catch (Exception exception)
                {
                    ExceptionLog.ErrorException(exception);
                    IsValid = false;
                }
                finally
                {
                    IsBusy = false;
                    IsTerminalListUpdating = false;
                    _createRepeatSendTaskCommand?.RaiseCanExecuteChanged();
                }
            });
        }

        /// <summary>
        /// Построить дерево терминалов
        /// </summary>
        private void BuildTerminalsTree(ScopeDto[] scopes)
        {
            // A null scope array is treated as empty, which leaves every terminal without a scope
            // node; a null licensed-terminal array marks the view model invalid and keeps the old
            // tree.
            scopes = scopes ?? new ScopeDto[0];
            var licensedTerminals = _licensedTerminals;
            if (licensedTerminals == null)
            {
                IsValid = false;
                return;
            }

            if (!IsShowingAllTerminals) //Если переменная стоит на false => отображать только добавленные
            {
                // Filtering uses _assignedTerminalsId, which the IsShowingAllTerminals setter
                // refreshed from the check boxes just before this build.
                licensedTerminals = licensedTerminals.Where(DoesIdBelongsToTerminalList).ToArray();
            }

            // terminals becomes the new TerminalId lookup and terminalsTreeNodes holds one node
            // per scope ID; a repeated ScopeId overwrites the earlier node.
            var terminals = new Dictionary<int, CheckableTreeItem>();
            var terminalsTreeNodes = new Dictionary<int, CheckableTreeItem>();
            var checkingTerminalsTreeNodes = new Dictionary<int, CheckableTreeItem>();
            // Placeholder root, kept only when no scope lacks a ParentId.
            var rootNode = new CheckableTreeItem(Scout.CoreLicenses.Client.Properties.Resources.BasicBindingConfigurationView_RootItemName, null, false) {IsExpanded = true};
            foreach (var scope in scopes)
            {
                if (scope != null)
                {
                    terminalsTreeNodes[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false)
                    {
                        IsChecked = false,
                        IsExpanded = false,
                        IsEnabled = true
                    };
                    checkingTerminalsTreeNodes[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false)
                    {
                        IsChecked = false,
                        IsExpanded = false,
                        IsEnabled = true
                    };
                }
            }

            foreach (var scope in scopes)
            {
                if (scope != null)
                {
                    // A scope without a parent becomes the root, and if several have none the last
                    // one wins; a scope whose parent ID is unknown is never attached, so it and
                    // its terminals do not appear.
                    if (!scope.ParentId.HasValue)
                    {
                        rootNode = terminalsTreeNodes[scope.ScopeId];
                    }
                    else if (terminalsTreeNodes.TryGetValue(scope.ScopeId, out var treeNode))
                    {
                        if (terminalsTreeNodes.TryGetValue(scope.ParentId.Value, out var parentTreeNode))
                        {
                            parentTreeNode.Items.Add(treeNode);

                            if (checkingTerminalsTreeNodes.TryGetValue(scope.ScopeId, out treeNode))
                            {
                                if (checkingTerminalsTreeNodes.TryGetValue(scope.ParentId.Value, out parentTreeNode))
                                {
                                    parentTreeNode.Items.Add(treeNode);
                                }
                            }
                        }
                    }
                }
            }

            // Terminals are added in serial order, so each scope lists its terminals sorted by
            // serial.
            var terminalsSort = licensedTerminals
                .Where(terminal => terminal != null)
                .OrderBy(terminal => terminal.DeviceId.SerialId);

            foreach (var terminal in terminalsSort)
            {
                if (terminal != null)
                {
                    var terminalDisplayData = new CheckableTreeItem(string.Format(Resources.CreateEditTaskWindow_DeviceCaption, terminal.DeviceId.SerialId,
                        DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)),
                        terminal, false);

                    // Check state is taken from _assignedTerminalsId by TerminalId, which is how
                    // checks survive a rebuild.
                    terminalDisplayData.IsChecked = _assignedTerminalsId.Contains(terminal.TerminalId);

                    var currentLevel = terminalsTreeNodes;
                    var terminalScopes = terminal.ScopesId ?? new int[0];
                    // With several scopes the same node object is added under each known scope
                    // except scope 1; with a single scope it is added there even if that is scope
                    // 1; with none, or only unknown scopes, it appears nowhere in the tree.
                    if (terminalScopes.Length > 1)
                    {
                        foreach (var terminalScope in terminalScopes)
                        {
                            if (terminalScope != 1 &&
                                currentLevel.TryGetValue(terminalScope, out var terminalParent))
                            {
                                terminalParent.Items?.Add(terminalDisplayData);
                            }
                        }
                    }
                    else if ((terminalScopes.Length != 0) &&
                             currentLevel.TryGetValue(terminalScopes[0],
                                 out var terminalParent))
                    {
                        terminalParent.Items?.Add(terminalDisplayData);
                    }

                    // Every terminal is registered here, even one shown nowhere, so its check
                    // state still counts in GetAssignedTerminalIds; a repeated TerminalId makes
                    // Add throw, which OnScopesAvailable logs.
                    terminals.Add(terminal.TerminalId, terminalDisplayData);
                }
            }

            // Prunes scope nodes that end up with no children, including those emptied by the
            // pruning itself.
            RemoveEmptyNodes(terminalsTreeNodes);

            var treeTerminals = new ObservableCollection<CheckableTreeItem>
            {
                rootNode
            };

            // Assigned on the background thread, before the UI thread receives the new tree.
            _terminals = terminals;
            // Terminals is bound in the UI, so the new collection is published on the UI thread.
            // IsValid becomes true only after a successful build, unless a terminal ID check
            // has failed.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                Terminals = treeTerminals;
                IsValid = string.IsNullOrEmpty(ValidationText);
            });
        }

        /// <summary>
        /// Удалить из дерева терминалов пустые области
        /// </summary>
        private static void RemoveEmptyNodes(Dictionary<int, CheckableTreeItem> treeNodes)
        {
            // Removes childless nodes from every parent each one reports and repeats until a pass
            // removes nothing, since removing a child can empty its parent. For scopes A > B > C
            // with no terminals, pass 1 drops C from B, pass 2 drops B from A, pass 3 finds A
            // empty; a node with no parent to remove it from stays where it is.
            if (treeNodes == null || treeNodes.Count == 0)
            {
                return;
            }

            var allCheckingNodes = new List<CheckableTreeItem>(treeNodes.Count);
            foreach (var treeItem in treeNodes)
            {
                allCheckingNodes.Add(treeItem.Value);
            }

            bool isDropNode;
            do
            {
                isDropNode = false;

                var updatedAllCheckingNodes = new List<CheckableTreeItem>();
                foreach (var checkingNode in allCheckingNodes)
                {
                    if (checkingNode?.Items != null && checkingNode.Parents != null)
                    {
                        if (checkingNode.Items.Count == 0)
                        {
                            foreach (var checkingNodeParent in checkingNode.Parents.ToArray())
                            {
                                checkingNodeParent?.Items?.Remove(checkingNode);
                            }

                            isDropNode = true;
                        }
                        else
                        {
                            updatedAllCheckingNodes.Add(checkingNode);
                        }
                    }
                }

                allCheckingNodes = updatedAllCheckingNodes;

            } while (isDropNode);
        }

        /// <summary>
        /// Returns the TerminalIds whose check box is exactly true; unchecked and indeterminate
        /// (null) ones are left out, and before the first build the list is empty. Terminals placed
        /// nowhere in the tree keep the state set at the last build.
        /// </summary>
        private IReadOnlyCollection<int> GetAssignedTerminalIds()
        {
            if (_terminals == null)
                return new List<int>(0);

            var terminalsId = new List<int>();
            foreach (var terminal in _terminals)
            {
                if (terminal.Value.IsChecked != null)
                {
                    if (terminal.Value.IsChecked.Value)
                    {
                        terminalsId.Add(terminal.Key);              
                    }
                }
            }

            return terminalsId;
        }

        /// <summary>
        /// Filter used when only assigned terminals are shown; null entries are excluded.
        /// </summary>
        private bool DoesIdBelongsToTerminalList(TerminalPreviewDto terminal)
        {
            return terminal != null && _assignedTerminalsId.Contains(terminal.TerminalId);
        }

        /// <summary>
        /// Re-queries all three commands, called after each editor swap.
        /// </summary>
        private void RaiseChangedValue()
        {
            _saveCommand?.RaiseCanExecuteChanged();
            _cancelCommand?.RaiseCanExecuteChanged();
            _createRepeatSendTaskCommand?.RaiseCanExecuteChanged();
        }
    }
}
