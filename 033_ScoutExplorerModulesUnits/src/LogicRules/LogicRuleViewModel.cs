/*
 * Holds the state of one logic rule being edited: its name, enabled flag and a list of sensor
 * items, plus the commands behind the dialog's Cancel and Save buttons. Items picked in the
 * LogicRuleItemsSelectorViewModel come back through the AddLogicRuleItem callback, and
 * DeleteItemCommand removes them again. Each add, delete or sensor update re-runs ValidateItems,
 * which checks every sensor item against the current SensorCollection and sets HasInvalidItem.
 * That flag drives the red foreground and the delete button. Saving is allowed only for an
 * editable rule with a non-empty name and at least one item. Both Save and Cancel end by raising
 * Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelector;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;

namespace Scout.Explorer.Modules.Units.LogicRules
{
    public sealed class LogicRuleViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Both brushes are static and shared by every instance; Foreground returns the red one
        /// while any item fails validation and the black one otherwise.
        /// </summary>
        private static readonly SolidColorBrush ValidLogicRuleBrush = new SolidColorBrush(Colors.Black);
        private static readonly SolidColorBrush InvalidLogicRuleBrush = new SolidColorBrush(Colors.Red);


        private readonly SensorCollection _sensors;

        /// <summary>
        /// Invoked by the IsLogicRuleEnabled setter only when the value actually changes; it stays
        /// null unless the constructor that takes a callback was used.
        /// </summary>
        private readonly Action _onIsEnabledChangedCallback;

        public const int LogicRuleNameMaximumLength = 50;

        private readonly bool _isReadOnly;
        private string _logicRuleName;
        private bool _isLogicRuleEnabled;
        private LogicRuleItemsSelectorViewModel _logicRuleItemsSelector;
        private readonly ObservableCollection<ILogicRuleItemViewModel> _items;
        private bool _hasInvalidItem;

        public int LogicRuleNameMaxLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return LogicRuleViewModel.LogicRuleNameMaximumLength;
            }
        }

        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isReadOnly;
            }
        }

        public bool CanEdit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return !this.IsReadOnly;
            }
        }

        public string LogicRuleName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._logicRuleName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // CanSave depends on a non-empty name, so each change refreshes both the
                // SaveCommand state and the CanSave notification, then recomputes IsValid from the
                // new name.
                this._logicRuleName = value;
                this.RaisePropertyChanged(nameof(LogicRuleName));
                this.SaveCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(nameof(CanSave));
                this.ValidateName();
            }
        }

        public bool IsLogicRuleEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isLogicRuleEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An unchanged value returns early, so neither the notification nor the callback
                // fires.
                if (this._isLogicRuleEnabled == value)
                    return;
                this._isLogicRuleEnabled = value;
                this.RaisePropertyChanged(nameof(IsLogicRuleEnabled));
                this._onIsEnabledChangedCallback?.Invoke();
            }
        }

        public string IsLogicRuleEnabledToolTipText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!this.IsLogicRuleEnabled)
                    return Scout.Explorer.Modules.Units.Properties.Resources.LogicRules_IsLogicRuleDisabledCheckbox_ToolTip;
                else
                    return Scout.Explorer.Modules.Units.Properties.Resources.LogicRules_IsLogicRuleEnabledCheckbox_ToolTip;
            }
        }

        public LogicRuleItemsSelectorViewModel LogicRuleItemsSelector
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._logicRuleItemsSelector;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this._logicRuleItemsSelector = value;
            }
        }

        public ObservableCollection<ILogicRuleItemViewModel> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._items;
            }
        }

        public bool HasInvalidItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._hasInvalidItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Foreground and IsDeleteButtonVisible are both derived from this flag, so their
                // notifications are raised alongside it on every set, even when the value does not
                // change.
                this._hasInvalidItem = value;
                this.RaisePropertyChanged(nameof(HasInvalidItem));
                this.RaisePropertyChanged(nameof(Foreground));
                this.RaisePropertyChanged(nameof(IsDeleteButtonVisible));
            }
        }

        public bool IsDeleteButtonVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: an invalid item in an editable rule gives true, while the same rule
                // opened read-only gives false.
                return this.HasInvalidItem && !this.IsReadOnly;
            }
        }

        public SolidColorBrush Foreground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.HasInvalidItem)
                    return LogicRuleViewModel.InvalidLogicRuleBrush;
                else
                    return LogicRuleViewModel.ValidLogicRuleBrush;
            }
        }

        public FontWeight FontWeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // IsChanged is set by AddLogicRuleItem, DeleteItem and a Save that finds changed
                // items, and it is cleared by ApplyUpsertion.
                if (!this.IsChanged)
                    return FontWeights.Normal;
                else
                    return FontWeights.Bold;
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; set; }

        public DialogFooterSettings FooterSettings { get; set; }

        public DelegateCommand<ILogicRuleItemViewModel> DeleteItemCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public DelegateCommand CancelCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public DelegateCommand SaveCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicRuleViewModel()
        {
            // Items, the commands and a selector exist before any chained constructor adds to
            // them, so none of them is null. This form has no sensors and no footer buttons.
            this._items = new ObservableCollection<ILogicRuleItemViewModel>();
            this.IsLogicRuleEnabled = true;
            this.DeleteItemCommand = new DelegateCommand<ILogicRuleItemViewModel>(this.DeleteItem);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.SaveCommand = new DelegateCommand(this.Save, this.CanSave);
            this.LogicRuleItemsSelector = new LogicRuleItemsSelectorViewModel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicRuleViewModel(SensorCollection sensors, bool isReadOnly)
            : this()
        {
            this._sensors = sensors;
            this._isReadOnly = isReadOnly;
            // The selector receives AddLogicRuleItem as its callback, which is how items chosen
            // there reach Items. The constructors that also take items replace this first selector
            // with one that knows those items.
            this.LogicRuleItemsSelector = new LogicRuleItemsSelectorViewModel(sensors, this.AddLogicRuleItem, isReadOnly);

            //initialize footer
            var completionButtons = new[]
            {
                new DialogButton
                {
                    Command = this.CancelCommand,
                    Text = Resources.LogicRules_CancelButtonText,
                },
                new DialogButton
                {
                    Command = this.SaveCommand,
                    Text = Resources.LogicRules_SaveButtonText,
                }
            };
            // The footer holds Cancel first and Save second, and the Save button follows CanSave
            // through SaveCommand.
            this.FooterSettings = new DialogFooterSettings(completionButtons);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicRuleViewModel(LogicRuleViewModel other, SensorCollection sensors, bool isReadOnly)
            : this(sensors, isReadOnly)
        {
            // The name is written straight to the field, which skips the setter's notifications,
            // and ValidateName runs at the end instead. The enabled flag and the callback are not
            // copied, so the copy starts enabled with no callback.
            this._logicRuleName = other.LogicRuleName;
            this.IsChanged = other.IsChanged;
            // The collection is new but holds the same item objects as other, so changes made to
            // an item show in both view models.
            this._items = new ObservableCollection<ILogicRuleItemViewModel>(other.Items);
            this.LogicRuleItemsSelector = new LogicRuleItemsSelectorViewModel(sensors, this.Items, this.AddLogicRuleItem, isReadOnly);
            this.ValidateItems();
            this.ValidateName();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicRuleViewModel(List<ILogicRuleItemViewModel> items, string name, bool isEnabled, SensorCollection sensors, Action onIsEnabledChangedCallback, bool isReadOnly)
            : this(sensors, isReadOnly)
        {
            this._logicRuleName = name;
            this._items = new ObservableCollection<ILogicRuleItemViewModel>(items);
            // The flag is set before the callback is stored, so building the view model never
            // invokes onIsEnabledChangedCallback.
            this.IsLogicRuleEnabled = isEnabled;
            this._onIsEnabledChangedCallback = onIsEnabledChangedCallback;
            this.LogicRuleItemsSelector = new LogicRuleItemsSelectorViewModel(sensors, this.Items, this.AddLogicRuleItem, isReadOnly);
            this.ValidateItems();
            this.ValidateName();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyUpsertion()
        {
            // Clearing IsChanged switches FontWeight back to Normal.
            this.IsChanged = false;
            this.RaisePropertyChanged(nameof(CanSave));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Validate()
        {
            this.ValidateItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateSensors(SensorCollection sensors)
        {
            // The selector is rebuilt from the given sensors while keeping the current items, and
            // then every item is validated again.
            this.LogicRuleItemsSelector = new LogicRuleItemsSelectorViewModel(sensors, this.Items, this.AddLogicRuleItem, this.IsReadOnly);
            this.ValidateItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLogicRuleItem(ILogicRuleItemViewModel logicRuleItemToAdd)
        {
            // A null item or one already in Items is ignored, so the list never holds the same
            // instance twice.
            if (logicRuleItemToAdd == null || this.Items.Contains(logicRuleItemToAdd))
                return;

            this.Items.Add(logicRuleItemToAdd);
            this.IsChanged = true;
            this.ValidateItems();
            this.RaisePropertyChanged(nameof(CanSave));
            this.SaveCommand.RaiseCanExecuteChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteItem(ILogicRuleItemViewModel logicRuleItem)
        {
            // The item is handed back to the selector through ResetItem, and the rule is marked
            // changed before validity and the Save state are recomputed.
            this.Items.Remove(logicRuleItem);
            this.LogicRuleItemsSelector.ResetItem(logicRuleItem);
            this.IsChanged = true;
            this.ValidateItems();
            this.RaisePropertyChanged(nameof(CanSave));
            this.SaveCommand.RaiseCanExecuteChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Save()
        {
            // Only items reporting IsChanged are saved, and saving any of them marks the rule
            // itself as changed. Completed then fires with true whether or not anything was saved.
            foreach (ILogicRuleItemViewModel logicRuleItemViewModel in this.Items)
            {
                if (logicRuleItemViewModel.IsChanged)
                {
                    logicRuleItemViewModel.Save();
                    this.IsChanged = true;
                }
            }

            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanSave()
        {
            // Example: a rule named "A" with one item in an editable dialog gives true, while an
            // empty name, no items or read-only mode each give false.
            bool hasName = !string.IsNullOrEmpty(this.LogicRuleName);
            bool hasItems = this.Items.Count > 0;
            return this.CanEdit && hasName && hasItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cancel()
        {
            // Every item discards its own changes before Completed fires with false. Items added
            // or removed in this dialog are not restored here.
            foreach (ILogicRuleItemViewModel logicRuleItemViewModel in this.Items)
                logicRuleItemViewModel.CancelChanges();
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateName()
        {
            // Only the name affects IsValid; item validity is reported separately through
            // HasInvalidItem.
            this.IsValid = !string.IsNullOrEmpty(this.LogicRuleName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateItems()
        {
            bool hasInvalidItem = false;
            foreach (ILogicRuleItemViewModel item in this.Items)
            {
                // Only logical and universal sensor items are checked. Items of any other type
                // keep their current IsValid and never set HasInvalidItem.
                if (item is LogicalSensorItemViewModel)
                {
                    var logicalSensorItem = (LogicalSensorItemViewModel)item;
                    // A logical sensor item is valid only if the collection holds a sensor with
                    // its type and number; a null _sensors makes every such item invalid.
                    if (_sensors?.GetSensor(logicalSensorItem.SensorType, logicalSensorItem.SensorNumber) == null)
                    {
                        hasInvalidItem = true;
                        logicalSensorItem.IsValid = false;
                    }
                    else
                    {
                        logicalSensorItem.IsValid = true;
                    }
                }
                else if (item is UniversalSensorItemViewModel)
                {
                    var universalSensorItem = (UniversalSensorItemViewModel)item;
                    var universalSensor = _sensors?.GetSensor(
                        universalSensorItem.SensorType,
                        universalSensorItem.SensorNumber) as UniversalSensor;

                    var definingSensor = universalSensor?.DefiningSensor;
                    // The defining sensor is looked up again by its type and number, so it must
                    // still be present in the current collection and not merely referenced by the
                    // universal sensor.
                    definingSensor = definingSensor != null
                        ? _sensors?.GetSensor(definingSensor.SensorType, definingSensor.Number)
                        : null;
                    var isDefinedSensorValid = definingSensor != null &&
                                               definingSensor.SensorType != Scout.Plugins.Core.Sensors.SensorType.Unknown;

                    // A missing, disabled or non-universal sensor, or a defining sensor that is
                    // missing or of Unknown type, marks the item invalid. In that case its display
                    // texts are not refreshed.
                    if (universalSensor == null ||
                        !universalSensor.IsEnabled ||
                        !isDefinedSensorValid)
                    {
                        hasInvalidItem = true;
                        universalSensorItem.IsValid = false;
                    }
                    else
                    {
                        var universalSensorType = SensorManager.Instance?.GetSensorInfo(universalSensorItem.SensorType);

                        universalSensorItem.UpdateValuesDisplayText(universalSensor);
                        // The display name falls back from the sensor's IndividualName to the
                        // sensor type's default name for this number, and then to an empty string
                        // when neither exists.
                        universalSensorItem.ItemDisplayText = universalSensor.IndividualName ??
                                                              universalSensorType?.GetDefaultName(universalSensorItem.SensorNumber) ??
                                                              string.Empty;

                        universalSensorItem.IsValid = true;
                    }
                }
            }
            // HasInvalidItem is assigned once after the loop, so its three notifications fire once
            // per validation pass.
            this.HasInvalidItem = hasInvalidItem;
        }

        public override string this[string propertyName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only LogicRuleName can return an error, and only when the name is null or empty;
                // every other property gets an empty string.
                if (propertyName == nameof(LogicRuleName) && string.IsNullOrEmpty(this.LogicRuleName))
                    return Resources.LogicRules_Validation_EmptyNameErrorText;
                return string.Empty;
            }
        }
    }
}
