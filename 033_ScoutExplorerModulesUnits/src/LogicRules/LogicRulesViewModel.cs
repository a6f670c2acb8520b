/*
 * Holds an editable list of logic rules and converts it to and from a serialized profile string.
 * Loading runs TryDeserializeLogicRuleProfile and then CreateLogicRuleViewModels to fill
 * LogicRules, and saving runs CreateLogicRuleProfileInternal and then the shared serializer; the
 * clipboard copy and paste commands reuse both paths. Create and edit open a dialog on a separate
 * rule view model and change the list only when the dialog returns true. The sensor collection,
 * the read-only flag, the view's selection and the rule count decide what the commands may do, so
 * every path that changes the count or the selection calls RaiseCanExecuteChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Platform.Domain.Units.LogicRules;
using Scout.Platform.Domain.Units.LogicRules.Data;
using Scout.Platform.Domain.Units.LogicRules.Items.Driver;
using Scout.Platform.Domain.Units.LogicRules.Items.Sensor;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;

namespace Scout.Explorer.Modules.Units.LogicRules
{
    public sealed class LogicRulesViewModel : ViewModelBase
    {
        #region ViewModels

        /// <summary>
        /// One serializer instance is shared by Serialize, the clipboard copy and
        /// TryDeserializeLogicRuleProfile.
        /// </summary>
        private readonly LogicRuleProfileSerializer _logicRuleProfileSerializer;

        /// <summary>
        /// Passed to every rule that is created, edited or pasted, and replaced by UpdateSensors;
        /// it stays null when only the parameterless constructor runs, which item creation
        /// tolerates through null-conditional access.
        /// </summary>
        private SensorCollection _sensors;
        /// <summary>
        /// Set only in the constructors; it gates create, delete, copy and paste, while edit
        /// ignores it and instead passes the flag into the rule view model it opens.
        /// </summary>
        private readonly bool _isReadOnly;

        public bool IsReadOnly => _isReadOnly;

        #region Properties

        /// <summary>
        /// Multi-selection pushed in from the view. It is null until the setter first runs, and it
        /// may hold objects that are not LogicRuleViewModel, which is why readers filter them with
        /// an "as" cast.
        /// </summary>
        private ObservableCollection<object> _selectedItems;

        internal ObservableCollection<object> SelectedItems
        {
            // Only assigning a new collection re-evaluates the edit and delete commands; adding to
            // or removing from the same collection does not trigger this setter.
            set
            {
                _selectedItems = value;

                EditSelectedLogicRuleCommand.RaiseCanExecuteChanged();
                DeleteSelectedLogicRulesCommand.RaiseCanExecuteChanged();
            }
        }

        private ObservableCollection<LogicRuleViewModel> _logicRules;

        public ObservableCollection<LogicRuleViewModel> LogicRules
        {
            get { return _logicRules; }
            // Raising PropertyChanged matters because the multi-delete path replaces the whole
            // collection, and bindings to the old instance would otherwise go stale.
            private set
            {
                _logicRules = value;
                RaisePropertyChanged("LogicRules");
            }
        }

        private LogicRuleViewModel _selectedLogicRule;

        public LogicRuleViewModel SelectedLogicRule
        {
            get { return _selectedLogicRule; }
            // The edit and delete predicates read _selectedItems rather than this property, but
            // they are refreshed here as well because both commands act on this rule.
            set
            {
                _selectedLogicRule = value;

                EditSelectedLogicRuleCommand.RaiseCanExecuteChanged();
                DeleteSelectedLogicRulesCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged("SelectedLogicRule");
            }
        }

        #endregion

        #region Commands

        private readonly DelegateCommand _createLogicRuleCommand;
        public DelegateCommand CreateLogicRuleCommand { get { return _createLogicRuleCommand; } }

        /// <summary>
        /// Caps the list at 50 rules. With 49 rules one more may be added, and at 50 the command is
        /// disabled. The cap is only re-checked when RaiseCanExecuteChanged is called, which is why
        /// each add and delete path calls it.
        /// </summary>
        private bool CanCreateLogicRule => IsReadOnly == false && LogicRules.Count < 50;

        private readonly DelegateCommand _editSelectedLogicRuleCommand;
        public DelegateCommand EditSelectedLogicRuleCommand { get { return _editSelectedLogicRuleCommand; } }

        /// <summary>
        /// Requires exactly one selected item, so a multi-selection disables editing even though
        /// SelectedLogicRule may still be set.
        /// </summary>
        private bool CanEditLogicRule => _selectedItems != null && _selectedItems.Count == 1;

        private readonly DelegateCommand _deleteSelectedLogicRulesCommand;
        public DelegateCommand DeleteSelectedLogicRulesCommand { get { return _deleteSelectedLogicRulesCommand; } }

        private bool CanDeleteSelectedLogicRules => IsReadOnly == false && _selectedItems != null && _selectedItems.Count > 0;

        private readonly DelegateCommand<LogicRuleViewModel> _deleteLogicRuleCommand;
        public DelegateCommand<LogicRuleViewModel> DeleteLogicRuleCommand { get { return _deleteLogicRuleCommand; } }

        /// <summary>
        /// The command parameter is ignored, and only the read-only flag decides.
        /// </summary>
        private bool CanDeleteLogicRule => IsReadOnly == false;


        private readonly DelegateCommand _copySelectedLogicRulesToClipboardCommand;
        public DelegateCommand CopySelectedLogicRulesToClipboardCommand { get { return _copySelectedLogicRulesToClipboardCommand; } }

        private bool CanCopySelectedLogicRulesToClipboard => IsReadOnly == false;

        private readonly DelegateCommand _pasteLogicRulesFromClipboardCommand;
        public DelegateCommand PasteLogicRulesFromClipboardCommand { get { return _pasteLogicRulesFromClipboardCommand; } }

        private bool CanPasteLogicRulesFromClipboard => IsReadOnly == false;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves _sensors null and _isReadOnly false; the other constructors chain through here so
        /// the commands and the empty list always exist.
        /// </summary>
        public LogicRulesViewModel()
        {
            _logicRuleProfileSerializer = new LogicRuleProfileSerializer();

            _logicRules = new ObservableCollection<LogicRuleViewModel>();

            _createLogicRuleCommand = new DelegateCommand(CreateLogicRule, () => CanCreateLogicRule);
            _editSelectedLogicRuleCommand = new DelegateCommand(EditLogicRule, () => CanEditLogicRule);
            _deleteSelectedLogicRulesCommand = new DelegateCommand(DeleteSelectedLogicRules, () => CanDeleteSelectedLogicRules);
            _deleteLogicRuleCommand = new DelegateCommand<LogicRuleViewModel>(DeleteLogicRule, m => CanDeleteLogicRule);
            _copySelectedLogicRulesToClipboardCommand = new DelegateCommand(CopySelectedLogicRulesToClipboard, () => CanCopySelectedLogicRulesToClipboard);
            _pasteLogicRulesFromClipboardCommand = new DelegateCommand(PasteLogicRulesFromClipboard, () => CanPasteLogicRulesFromClipboard);
        }

        public LogicRulesViewModel(SensorCollection sensors, bool isReadOnly) : this()
        {
            _sensors = sensors;
            _isReadOnly = isReadOnly;
        }

        public LogicRulesViewModel(string logicRuleProfileString, int logicRuleProfileFormatVersion, SensorCollection sensors, bool isReadOnly) : this(sensors, isReadOnly)
        {
            // A string that fails to deserialize gives a null profile, which produces an empty
            // rule list instead of an exception.
            var logicRuleProfile = TryDeserializeLogicRuleProfile(logicRuleProfileString, logicRuleProfileFormatVersion);
            // The callback given to each loaded rule marks this view model as changed.
            var logicRuleViewModels = CreateLogicRuleViewModels(logicRuleProfile, sensors, IsReadOnly, () => IsChanged = true);
            // Assigns the field directly, so no PropertyChanged is raised while the object is
            // still being constructed.
            _logicRules = new ObservableCollection<LogicRuleViewModel>(logicRuleViewModels);
        }

        #endregion

        #region Public

        /// <summary>
        /// Serializes the current list, and the serializer reports through formatVersion which
        /// format it wrote.
        /// </summary>
        internal string Serialize(out int formatVersion)
        {
            var logicRuleProfile = CreateLogicRuleProfileInternal(LogicRules);
            return _logicRuleProfileSerializer.SerializeData(logicRuleProfile, out formatVersion);
        }

        /// <summary>
        /// Forwards to each rule in list order, with no filtering.
        /// </summary>
        internal void ApplyLogicRulesUpsertion()
        {
            foreach (var logicRule in LogicRules)
            {
                logicRule.ApplyUpsertion();
            }
        }

        internal void Validate()
        {
            foreach (var logicRule in LogicRules)
            {
                logicRule.Validate();
            }
        }

        /// <summary>
        /// Stores the collection for rules created later and pushes it into every existing rule so
        /// that its sensor items can refresh.
        /// </summary>
        internal void UpdateSensors(SensorCollection sensors)
        {
            _sensors = sensors;
            foreach (var logicRule in LogicRules)
            {
                logicRule.UpdateSensors(sensors);
            }
        }

        #endregion

        #region Private

        private void CreateLogicRule()
        {
            var headerSettings = new DialogHeaderSettings(Resources.LogicRules_AddRuleDialogTitle);
            // The new rule is added only when the dialog returns true, so a cancelled or closed
            // dialog discards it.
            var newLogicRule = new LogicRuleViewModel(_sensors, IsReadOnly)
            {
                HeaderSettings = headerSettings
            };

            DialogHelper.ShowWindow(new LogicRuleView { DataContext = newLogicRule }, newLogicRule, result =>
            {
                if (result.HasValue && result.Value)
                {
                    LogicRules.Add(newLogicRule);
                    IsChanged = true;
                    CreateLogicRuleCommand.RaiseCanExecuteChanged();
                }
            });
        }

        private void EditLogicRule()
        {
            if (SelectedLogicRule == null)
                return;

            var headerSettings = new DialogHeaderSettings(Resources.LogicRules_EditRuleDialogTitle);

            // Edits a copy built from the selected rule, so cancelling leaves the original in the
            // list untouched.
            var logicRuleToEdit = new LogicRuleViewModel(SelectedLogicRule, _sensors, IsReadOnly)
            {
                HeaderSettings = headerSettings
            };

            DialogHelper.ShowWindow(new LogicRuleView { DataContext = logicRuleToEdit }, logicRuleToEdit, result =>
            {
                if (result.HasValue && result.Value)
                {
                    var newLogicRule = logicRuleToEdit;
                    // On OK the copy replaces the original at the same index, which keeps the rule
                    // order, and then becomes the selection.
                    var oldIndex = LogicRules.IndexOf(SelectedLogicRule);

                    LogicRules[oldIndex] = newLogicRule;
                    SelectedLogicRule = newLogicRule;

                    // The list is marked changed only when the copy reports its own changes, so
                    // confirming an unchanged dialog leaves IsChanged as it was.
                    if (newLogicRule.IsChanged)
                    {
                        IsChanged = true;
                    }
                }
            });
        }

        private void DeleteSelectedLogicRules()
        {
            if (_selectedItems == null || _selectedItems.Count == 0)
                return;

            // A single selection is deleted at once through SelectedLogicRule without asking;
            // larger selections require a Yes answer.
            if (_selectedItems.Count == 1)
            {
                DeleteLogicRule(SelectedLogicRule);
            }
            else
            {
                DialogHelper.ShowQuestion(Resources.LogicRules_DeleteManyRulesDialog_Text, isYes =>
                {
                    if (isYes.HasValue && isYes.Value)
                    {
                        // Removes the selected rules from a copy and swaps in a new collection.
                        // For example, with 5 rules and 2 selected, the new collection holds the 3
                        // that remain, in their original order.
                        var remainingLogicRules = new List<LogicRuleViewModel>(LogicRules);
                        foreach (var item in _selectedItems)
                        {
                            var logicRuleViewModel = item as LogicRuleViewModel;
                            if (logicRuleViewModel != null)
                            {
                                remainingLogicRules.Remove(logicRuleViewModel);
                            }
                        }
                        LogicRules = new ObservableCollection<LogicRuleViewModel>(remainingLogicRules);
                        IsChanged = true;
                        CreateLogicRuleCommand.RaiseCanExecuteChanged();
                    }
                }, MessageButtons.YesNo, Resources.LogicRules_DeleteManyRulesDialog_Title);
            }
        }

        /// <summary>
        /// Used directly by the row delete command and by the single-selection path. IsChanged is
        /// set even if the rule was not in the list.
        /// </summary>
        private void DeleteLogicRule(LogicRuleViewModel logicRule)
        {
            LogicRules.Remove(logicRule);
            IsChanged = true;
            CreateLogicRuleCommand.RaiseCanExecuteChanged();
        }

        #region Serialization

        /// <summary>
        /// Turns a deserialized profile into view models. A null profile or rule list gives an
        /// empty result. A rule is skipped when its name is null, empty or longer than 50
        /// characters (a 51-character name is dropped) or when it has no root item list. Null items
        /// and items that cannot be converted are skipped without skipping the rule.
        /// </summary>
        private static List<LogicRuleViewModel> CreateLogicRuleViewModels(LogicRuleProfile logicRuleProfile, SensorCollection sensors, bool isReadOnly, Action onLogicRuleIsEnabledChangedCallback)
        {
            var logicRules = logicRuleProfile?.LogicRules ?? new List<LogicRule>(0);
            var logicRuleViewModels = new List<LogicRuleViewModel>(logicRules.Count);
            foreach (var logicRule in logicRules)
            {
                var logicRuleName = logicRule?.Name;
                if (string.IsNullOrEmpty(logicRuleName) || logicRuleName.Length > 50)
                    continue;

                var logicRuleItems = logicRule.RootItem?.Items;
                if (logicRuleItems == null)
                    continue;

                var logicRuleItemViewModels = new List<ILogicRuleItemViewModel>(logicRuleItems.Count);
                foreach (var logicRuleItem in logicRuleItems)
                {
                    if (logicRuleItem == null)
                        continue;

                    var itemViewModel = CreateLogicRuleItemViewModel(logicRuleItem, sensors, isReadOnly);
                    if (itemViewModel != null)
                    {
                        logicRuleItemViewModels.Add(itemViewModel);
                    }
                }

                var logicRuleViewModel = new LogicRuleViewModel(logicRuleItemViewModels, logicRuleName, logicRule.IsEnabled, sensors, onLogicRuleIsEnabledChangedCallback, isReadOnly);
                logicRuleViewModels.Add(logicRuleViewModel);
            }
            return logicRuleViewModels;
        }

        /// <summary>
        /// Converts one stored item: a driver item or a sensor item becomes a view model, while an
        /// And item and any other type give null, so the caller drops them.
        /// </summary>
        private static ILogicRuleItemViewModel CreateLogicRuleItemViewModel(LogicRuleItem logicRuleItem, SensorCollection sensors, bool isReadOnly)
        {
            if (logicRuleItem.Type == LogicRuleItemType.Functions.And)
            {
                return null;
            }
            else if (logicRuleItem.Type == LogicRuleItemType.Values.Driver)
            {
                var driverView = new LogicRuleItemDriverView(logicRuleItem.Options);
                var driverValue = driverView.Value;
                // The driver value is nullable, and an item that lacks one is dropped.
                return driverValue != null ? new DriverValueItemViewModel(driverValue.Value, isReadOnly) : null;
            }
            else if (logicRuleItem.Type == LogicRuleItemType.Values.Sensor)
            {
                var sensorView = new LogicRuleItemSensorView(logicRuleItem.Options);
                var sensorType = sensorView.SensorType;
                var sensorNumber = sensorView.SensorNumber;
                var sensorValue = sensorView.Value;
                // All three sensor fields must be present, otherwise the item is dropped.
                if (sensorType == null || sensorNumber == null || sensorValue == null)
                    return null;

                var sType = (SensorType)sensorType.Value;
                var sNumber = (ushort)sensorNumber.Value;
                var sValue = sensorValue.Value;

                // The sensor may be missing from the current collection. In that case the item
                // view model is built from the sensor number and type alone, using the fallback
                // constructors below.
                var sensor = sensors?.GetSensor(sType, sNumber);
                var sensorInfo = SensorManager.Instance?.GetSensorInfo(sType);

                if (sType == SensorType.UniversalSensor)
                {
                    var universalSensor = sensor as UniversalSensor;
                    // Display name precedence: the universal sensor's IndividualName, then the
                    // default name for this sensor number from the sensor info, then an empty
                    // string.
                    var defaultName = universalSensor?.IndividualName ?? sensorInfo?.GetDefaultName(sNumber) ?? string.Empty;
                    return universalSensor != null
                        ? new UniversalSensorItemViewModel(universalSensor, sValue, defaultName, isReadOnly)
                        : new UniversalSensorItemViewModel(sNumber, sType, defaultName, isReadOnly);
                }
                else
                {
                    var defaultName = sensorInfo?.GetDefaultName(sNumber) ?? string.Empty;
                    return sensor != null
                        ? new LogicalSensorItemViewModel(sensor, sValue, defaultName, isReadOnly)
                        : new LogicalSensorItemViewModel(sNumber, sType, defaultName, isReadOnly);
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse of CreateLogicRuleViewModels. Each rule becomes a LogicRule whose root is an And
        /// item holding its value items, matching the RootItem.Items shape the loader reads. Both
        /// sensor view model kinds are written as Values.Sensor, and item types not matched below
        /// are left out.
        /// </summary>
        private static LogicRuleProfile CreateLogicRuleProfileInternal(ICollection<LogicRuleViewModel> logicRules)
        {
            var logicRuleEditors = new List<LogicRule>(logicRules.Count);
            foreach (var logicRule in logicRules)
            {
                var logicRuleItemEditors = new List<LogicRuleItem>(logicRule.Items.Count);
                foreach (var item in logicRule.Items)
                {
                    if (item is LogicalSensorItemViewModel)
                    {
                        var sensorItem = item as LogicalSensorItemViewModel;
                        var sensorView = new LogicRuleItemSensorEditor
                        {
                            SensorType = (int)sensorItem.SensorType,
                            SensorNumber = sensorItem.SensorNumber,
                            Value = sensorItem.GetSensorValue(),
                        }.Save();
                        var logicRuleItem = new LogicRuleItem(LogicRuleItemType.Values.Sensor, sensorView, null);
                        logicRuleItemEditors.Add(logicRuleItem);
                    }
                    else if (item is UniversalSensorItemViewModel)
                    {
                        var sensorItem = item as UniversalSensorItemViewModel;
                        var sensorView = new LogicRuleItemSensorEditor
                        {
                            SensorType = (int)sensorItem.SensorType,
                            SensorNumber = sensorItem.SensorNumber,
                            Value = sensorItem.GetSensorValue(),
                        }.Save();
                        var logicRuleItem = new LogicRuleItem(LogicRuleItemType.Values.Sensor, sensorView, null);
                        logicRuleItemEditors.Add(logicRuleItem);
                    }
                    else if (item is DriverValueItemViewModel)
                    {
                        var driverItem = item as DriverValueItemViewModel;
                        var driverEditor = new LogicRuleItemDriverEditor
                        {
                            Value = driverItem.GetDriverValue()
                        }.Save();
                        var logicRuleItem = new LogicRuleItem(LogicRuleItemType.Values.Driver, driverEditor, null);
                        logicRuleItemEditors.Add(logicRuleItem);
                    }
                }

                var rootLogicRuleItemEditor = new LogicRuleItem(LogicRuleItemType.Functions.And, null, logicRuleItemEditors);
                var logicRuleEditor = new LogicRule(logicRule.LogicRuleName, logicRule.IsLogicRuleEnabled, rootLogicRuleItemEditor);
                logicRuleEditors.Add(logicRuleEditor);
            }

            return new LogicRuleProfile(logicRuleEditors);
        }

        #endregion

        #region Clipboard

        /// <summary>
        /// Serializes only the selected LogicRuleViewModel instances. The format version is
        /// discarded, and an empty result or any clipboard error simply ends the copy.
        /// </summary>
        private void CopySelectedLogicRulesToClipboard()
        {
            if (_selectedItems == null || _selectedItems.Count == 0)
                return;

            var logicRulesToCopy = new List<LogicRuleViewModel>();
            foreach (var item in _selectedItems)
            {
                var logicRuleViewModel = item as LogicRuleViewModel;
                if (logicRuleViewModel != null)
                {
                    logicRulesToCopy.Add(logicRuleViewModel);
                }
            }

            var logicRuleProfile = CreateLogicRuleProfileInternal(logicRulesToCopy);
            int _;
            var logicRuleProfileString = _logicRuleProfileSerializer.SerializeData(logicRuleProfile, out _);

            if (string.IsNullOrEmpty(logicRuleProfileString))
                return;

            try
            {
                System.Windows.Clipboard.SetText(logicRuleProfileString);
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// A clipboard read error aborts the paste silently, and the text is always deserialized as
        /// format version 2.
        /// </summary>
        private void PasteLogicRulesFromClipboard()
        {
            string logicRuleProfileString;
            try
            {
                logicRuleProfileString = System.Windows.Clipboard.GetText();
            }
            catch (Exception)
            {
                return;
            }

            var logicRuleProfile = TryDeserializeLogicRuleProfile(logicRuleProfileString, 2);
            // Text that is not a profile, or a profile without rules, does nothing.
            if (logicRuleProfile?.LogicRules == null || logicRuleProfile.LogicRules.Count == 0)
                return;

            // The count is checked against the remaining room before invalid rules are filtered
            // out. For example, with 45 rules present, pasting 6 exceeds the 5 free places, so a
            // message is shown and nothing is pasted.
            if (logicRuleProfile.LogicRules.Count > (50 - LogicRules.Count))
            {
                DialogHelper.ShowMessage(
                    string.Format(Resources.LogicRules_CannotPasteDialog_MessageText, 50),
                    Resources.LogicRules_CannotPasteDialog_Title,
                    MessageButtons.OK,
                    null);

                return;
            }

            var logicRuleViewModels = CreateLogicRuleViewModels(logicRuleProfile, _sensors, IsReadOnly, () => IsChanged = true);
            if (logicRuleViewModels.Count == 0)
                return;

            foreach (var logicRuleViewModel in logicRuleViewModels)
            {
                if (logicRuleViewModel != null)
                {
                    // Pasted rules are marked changed themselves and also mark the whole list
                    // changed.
                    logicRuleViewModel.IsChanged = true;
                    LogicRules.Add(logicRuleViewModel);
                }
            }

            IsChanged = true;
            CreateLogicRuleCommand.RaiseCanExecuteChanged();
        }

        #endregion

        /// <summary>
        /// Any exception from the serializer becomes null, which the constructor and the paste path
        /// treat as an empty profile.
        /// </summary>
        private LogicRuleProfile TryDeserializeLogicRuleProfile(string logicRuleProfileString, int logicRuleProfileFormatVersion)
        {
            try
            {
                var logicRuleProfile = _logicRuleProfileSerializer.DeserializeData(logicRuleProfileString, logicRuleProfileFormatVersion);
                return logicRuleProfile;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
