using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Scout.Infrastructure.Client.Dialog;
using TerminalEditing;
using StringTable;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    /// <summary>
    /// Представление для создания/редактирования терминала.
    /// </summary>
    public class EditTerminalView : UserControl, IDialogView, IComponentConnector
    {
        private readonly DialogViewSetttings _viewSettings;
        private bool _contentLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditTerminalView()
        {
            this.InitializeComponent();
            // Зададим настройки для визуального отображения
            this._viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ButtonsPadding = 14,
                ContentSidePadding = 14,
                ContentTopPadding = 14,
            };
        }

        #region IDialogView

        /// <summary>
        /// Получает модель представления
        /// </summary>
        internal TerminalEditing.TerminalEditViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.DataContext as TerminalEditing.TerminalEditViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.DataContext = value; }
        }

        public DialogViewSetttings ViewSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._viewSettings; }
        }

        #endregion

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocater = new Uri(StringLookup.GetResourceString(16176), UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}

namespace TerminalEditing
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using ExtendedEdit;
    using SimpleEdit;
    using StringTable;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal;
    using Scout.Plugins.Core.Client.Manager.Terminals.SimpleAddEditTerminal;
    using Scout.Plugins.Core.Client.TimeZone;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.Units;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Client.Commands;

    /// <summary>
    /// Модель представления для создания или редактирования терминала.
    /// </summary>
    internal sealed class TerminalEditViewModel : ViewModelBase, IDialog
    {
        private readonly Func<ScopeDto[]> _scopes;
        private readonly int[] _unitSubTypeIds;
        private readonly UnitDto[] _units;
        private readonly TerminalDto _terminal;
        private readonly IReadOnlyList<UnitTypeDto> _unitTypes;
        private readonly int? _currentUnitCount;
        private readonly int _maxUnitCount;

        private readonly bool _isNew;
        private readonly bool _isMaxUnitEditable;
        private readonly int? _myScopeObjectsCount;
        private readonly IScopeInfo _scopeInfo;
        private bool _isSaving;
        private readonly OlsonTimeZoneViewModel[] _supportTimeZoneList;
        private bool _isExtendedModeEnabled;
        private FrameworkElement _mainView;
        private ViewModelBase _currentModel;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _enableExtendedModeCommand;
        private bool _isUnitListRefreshPending;
        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalEditViewModel(Func<ScopeDto[]> scopes, int[] unitSubTypeIds, UnitDto[] units, TerminalDto terminal, IReadOnlyList<UnitTypeDto> unitTypes, IScopeInfo scopeInfo, int? currentUnitCount, int maxUnitCount, int? myScopeObjectsCount, bool isMaxunitdEditable, bool isNew, OlsonTimeZoneViewModel[] supportTimeZoneList)
        {
            this._scopes = scopes;
            this._unitSubTypeIds = unitSubTypeIds;
            this._units = units;
            this._terminal = terminal;
            this._unitTypes = unitTypes;
            this._currentUnitCount = currentUnitCount;
            this._maxUnitCount = maxUnitCount;
            this._isNew = isNew;
            this._isMaxUnitEditable = isMaxunitdEditable;
            this._myScopeObjectsCount = myScopeObjectsCount;
            this._scopeInfo = scopeInfo;
            this._supportTimeZoneList = supportTimeZoneList;
            IsBusy = true;
            if (ScoutServerConnection.Instance.CurrentSession == null)
                return;
            this.SetOkCommand(new DelegateCommand(new Action(this.ExecuteOk), new Func<bool>(this.CanExecuteOk)));
            this.SetCancelCommand(new DelegateCommand(new Action(this.ExecuteCancel)));
            EnableExtendedModeCommand = new DelegateCommand(new Action(this.EnableExtendedMode));
            string title = isNew ? Resources.UnitsViewModel_AddTerminalTitle : Resources.UnitsViewModel_EditTerminalTitle;
            this._headerSettings = new DialogHeaderSettings(title);
            DialogButton[] buttons = new DialogButton[2]
            {
            DialogButton.CreateOkButton(this.GetOkCommand(), false),
            DialogButton.CreateCancelButton(this.GetCancelCommand(), false)
            };
            this._footerSettings = new DialogFooterSettings(buttons);
            SimpleEditTerminalViewModel editTerminalModel = new SimpleEditTerminalViewModel(scopes, unitSubTypeIds, units, terminal, unitTypes, currentUnitCount, maxUnitCount, isNew, isMaxunitdEditable);
            MainView = new SimpleEditTerminalView
            {
                Model = editTerminalModel
            };
            this._currentModel = editTerminalModel;
            IsValid = this._currentModel.IsValid;
            editTerminalModel.AddChanged(new EventHandler(this.OnModelChanged));
            IsBusy = false;
        }

        #region IDialog

        /// <summary>
        /// Обновляет признак валидности при изменении модели.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnModelChanged(object sender, EventArgs e)
        {
            IsValid = this._currentModel?.IsValid ?? false;
            this.GetOkCommand().RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Включён ли расширенный режим добавления терминала.
        /// </summary>
        public bool IsExtendedModeEnabled
        {
            get { return _isExtendedModeEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isExtendedModeEnabled = value;
                RaisePropertyChanged(StringLookup.GetResourceString(8656));
                RaisePropertyChanged(StringLookup.GetResourceString(8702));
            }
        }

        /// <summary>
        /// Видимость кнопки входа в расширенный режим добавления терминала.
        /// </summary>
        public bool IsExtendedModeButtonVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!IsExtendedModeEnabled && (_isMaxUnitEditable || _myScopeObjectsCount.HasValue && _myScopeObjectsCount.GetValueOrDefault() > 1))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// View
        /// </summary>
        public FrameworkElement MainView
        {
            get { return _mainView; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _mainView = value;
                RaisePropertyChanged(StringLookup.GetResourceString(8760));
            }
        }

        /// <summary>
        /// Команда OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateCommand GetOkCommand()
        {
            return _okCommand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOkCommand(DelegateCommand command)
        {
            _okCommand = command;
        }

        /// <summary>
        /// Команда Cancel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateCommand GetCancelCommand()
        {
            return _cancelCommand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCancelCommand(DelegateCommand command)
        {
            _cancelCommand = command;
        }

        public DelegateCommand EnableExtendedModeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._enableExtendedModeCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this._enableExtendedModeCommand = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteCancel()
        {
            this.Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteOk()
        {
            return IsValid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteOk()
        {
            if (_isSaving)
                return;
            _isSaving = true;
            IsBusy = true;
            ObjectOperationResponse objectOperationResponse;
            if (!IsExtendedModeEnabled)
            {
                SimpleEditTerminalViewModel editTerminalModel = this._currentModel as SimpleEditTerminalViewModel;
                if (editTerminalModel == null)
                    return;
                objectOperationResponse = await editTerminalModel.SaveAsync();
                SetUnitListRefreshPending(false);
            }
            else
            {
                ExtendedAddEditTerminalViewModel editTerminalModel = this._currentModel as ExtendedAddEditTerminalViewModel;
                if (editTerminalModel == null)
                    return;
                objectOperationResponse = await editTerminalModel.SaveAsync();
                SetUnitListRefreshPending(editTerminalModel.IsUnitListRefreshPending);
            }
            IsBusy = false;
            _isSaving = false;
            if (objectOperationResponse != null && objectOperationResponse.Result)
            {
                this.Completed?.Invoke(this, new DialogResultEventArgs(true));
            }
            else
            {
                string errorText = objectOperationResponse?.ErrorText;
                DialogHelper.ShowAlertMessage(!string.IsNullOrEmpty(errorText) ? errorText : StringLookup.GetResourceString(126220), null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableExtendedMode()
        {
            SimpleEditTerminalViewModel terminalModel = this._currentModel as SimpleEditTerminalViewModel;
            if (terminalModel == null)
                return;
            IsBusy = true;
            terminalModel.RemoveChanged(new EventHandler(this.OnModelChanged));
            ExtendedAddEditTerminalViewModel editTerminalModel = new ExtendedAddEditTerminalViewModel(this._scopes, this._unitSubTypeIds, this._units, this._terminal, this._unitTypes, this._supportTimeZoneList, this._currentUnitCount, this._maxUnitCount, this._isNew, this._isMaxUnitEditable, this._scopeInfo);
            MainView = new ExtendedEditTerminalView
            {
                Model = editTerminalModel
            };
            _currentModel = editTerminalModel;
            OnModelChanged(null, null);
            editTerminalModel.ValidityChanged += this.OnModelChanged;
            IsBusy = false;
            IsExtendedModeEnabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalDto GetTerminal()
        {
            TerminalDto terminalDto;
            if (!IsExtendedModeEnabled)
            {
                SimpleEditTerminalViewModel editTerminalModel = this._currentModel as SimpleEditTerminalViewModel;
                if (editTerminalModel == null)
                    return null;
                terminalDto = editTerminalModel.GetTerminal();
            }
            else
            {
                ExtendedAddEditTerminalViewModel editTerminalModel = this._currentModel as ExtendedAddEditTerminalViewModel;
                if (editTerminalModel == null)
                    return null;
                terminalDto = editTerminalModel.GetTerminal();
            }
            return terminalDto;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectScopesAssignment GetObjectScopesAssignment()
        {
            ObjectScopesAssignment objectScopesAssignment;
            if (!IsExtendedModeEnabled)
            {
                SimpleEditTerminalViewModel editTerminalModel = this._currentModel as SimpleEditTerminalViewModel;
                if (editTerminalModel == null)
                    return null;
                objectScopesAssignment = editTerminalModel.GetScopesAssignment2();
            }
            else
            {
                ExtendedAddEditTerminalViewModel editTerminalModel = this._currentModel as ExtendedAddEditTerminalViewModel;
                if (editTerminalModel == null)
                    return null;
                objectScopesAssignment = editTerminalModel.GetObjectScopesAssignment();
            }
            return objectScopesAssignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUnitListRefreshPending()
        {
            return _isUnitListRefreshPending;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUnitListRefreshPending(bool value)
        {
            _isUnitListRefreshPending = value;
        }

        /// <summary>
        /// Whether the save created a unit; only the extended mode creates one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUnitCreated()
        {
            ExtendedAddEditTerminalViewModel editTerminalModel = this._currentModel as ExtendedAddEditTerminalViewModel;
            return editTerminalModel != null && editTerminalModel.IsUnitCreated;
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._headerSettings; }
        }

        public DialogFooterSettings FooterSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._footerSettings; }
        }
        #endregion
    }
}

namespace Validation
{
    using System;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    internal class InputValidator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateText(string val, out string errorText)
        {
            errorText = null;
            if (string.IsNullOrWhiteSpace(val))
            {
                errorText = Resources.Validation_EmptyField;
                return false;
            }
            bool isValid = true;
            for (int index = 0; index < val.Length; ++index)
            {
                UnicodeCategory unicodeCategory = char.GetUnicodeCategory(val[index]);
                if (unicodeCategory == UnicodeCategory.Format || unicodeCategory == UnicodeCategory.Control)
                {
                    isValid = false;
                    errorText = Resources.Validation_FieldContainsHiddenSymbols;
                    break;
                }
            }
            return isValid;
        }

        /// <summary>
        /// A serial is checked as any other text field: it must be filled and free of hidden symbols.
        /// </summary>
        public static bool IsSerialIdValid(string serial, out string errorText)
        {
            return ValidateText(serial, out errorText);
        }
    }
}

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    using System;
    using System.Runtime.CompilerServices;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Devices;

    /// <summary>
    /// Предоставляет информацию для одного изменения в журнале.
    /// </summary>
    public class ChangeHistoryItemViewModel : ViewModelBase
    {
        private readonly DateTime _changeTime;
        private readonly string _serialId;
        private readonly Guid? _deviceTypeId;
        private readonly string _protocolName;
        private readonly string _login;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChangeHistoryItemViewModel(DateTime changeTime, DeviceId? deviceId, string login)
        {
            this._changeTime = changeTime;
            _serialId = deviceId?.SerialId;
            _deviceTypeId = deviceId?.DeviceType;
            _protocolName = _deviceTypeId.HasValue ? Scout.Plugins.Core.Client.Devices.DeviceTypeModel.Instance.GetDeviceTypeTitle(_deviceTypeId.Value) : null;
            _login = login;
        }

        /// <summary>
        /// Момент времени, когда произведены изменения.
        /// </summary>
        public DateTime ChangeTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._changeTime; }
        }

        /// <summary>
        /// Серийный ID устройства, с которого производились изменения.
        /// </summary>
        public string SerialId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._serialId; }
        }

        /// <summary>
        /// ID типа устройства, с которого производились изменения.
        /// </summary>
        public Guid? DeviceTypeId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._deviceTypeId; }
        }

        /// <summary>
        /// Тип терминала, с которого производились изменения.
        /// </summary>
        public string ProtocolName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._protocolName; }
        }

        /// <summary>
        /// Login пользователя, делавшего изменения.
        /// </summary>
        public string Login
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._login; }
        }
    }
}
