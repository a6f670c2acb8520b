using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Statistics;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Smm;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.Contracts.Storage;
using Scout.Plugins.Core.Fuel.IxvoZo.V7;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Scout.Plugins.Core.Statistics;
using MotorPeriod = Scout.Plugins.Core.CoreStatistics.Smm.MotorPeriod;
using MotorPeriodType = Scout.Plugins.Core.CoreStatistics.Smm.MotorPeriodType;
using SensorStatistics = Scout.Plugins.Core.CoreStatistics.Ss.SensorStatistics;
using SensorValuePoint = Scout.Plugins.Core.CoreStatistics.Ss.SensorValuePoint;
using StatisticsDefinition = Scout.Plugins.Core.Statistics.StatisticsDefinition;
using StatisticsErrorCode = Scout.Plugins.Core.Statistics.StatisticsErrorCode;
using TrackPeriod = Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriod;
using TrackPeriodsStatistics = Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriodsStatistics;
using TrackPeriodType = Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriodType;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
    /// <summary>
    ///     ViewModel для FuelAlgorithmExpertModeSettingsView.
    /// </summary>
    internal class FuelAlgorithmExpertModeSettingsViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Longest allowed span between BeginDate and EndDate, checked by both IsPeriodValid and
        /// the validation indexer; the error text appends it in TimeSpan's default form,
        /// 14.00:00:00.
        /// </summary>
        private static readonly TimeSpan MaxPeriod = TimeSpan.FromDays(14);
        /// <summary>
        /// Length of the period preset in the constructor: with 3 days the begin becomes midnight
        /// two days before today and the end becomes today at 23:59:59.
        /// </summary>
        private static readonly TimeSpan InitialPeriod = TimeSpan.FromDays(3);

        #region Fields

        /// <summary>
        /// Period bounds edited by the user; either may be null, which makes IsPeriodValid false
        /// and so disables RecalculateCommand.
        /// </summary>
        private DateTime? _beginDate;
        private DateTime? _endDate;

        private readonly int _unitId;

        /// <summary>
        /// Sensor whose tank volume, algorithm settings, number and allowing sensor drive both plan
        /// building and the statistics request; the constructor rejects null, so it is always set
        /// afterwards.
        /// </summary>
        private readonly FuelLevelSensor _fuelLevelSensor;

        /// <summary>
        /// Backing delegate for Completed; Save invokes it with true and Cancel with false.
        /// </summary>
        private EventHandler<DialogResultEventArgs> _requestCloseDialog;
        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        /// <summary>
        /// Executable only through CanSave, that is while LastBuildWasSuccessful is true.
        /// </summary>
        private readonly DelegateCommand _saveCommand;
        private DelegateCommand _cancelCommand;
        private readonly DelegateCommand _setDefaultConfigurationCommand;
        private readonly DelegateCommand _importConfigurationCommand;
        private readonly DelegateCommand _exportConfigurationCommand;
        private readonly DelegateCommand _recalculateCommand;
        private readonly DelegateCommand _showChartSettingsCommand;

        private readonly DelegateCommand _changeProcessingModeCommand;
        /// <summary>
        /// Holds the two modes created in the constructor, Continious first and Chunked second;
        /// ChangeProcessingMode cycles through them in this order.
        /// </summary>
        private readonly ObservableCollection<ProcessingModeViewModel> _processingModes;
        private ProcessingModeViewModel _selectedProcessingMode;

        /// <summary>
        /// Index 0 holds the preprocessing AlgorithmConfigurationViewModel and each later item is a
        /// stage whose Index equals its position, as GenerateStages builds them;
        /// ApplyAlgorithmSettings, GetConfiguration and the index-based reselection all rely on
        /// this layout.
        /// </summary>
        private ObservableCollection<CommonStageConfigurationViewModel> _stageConfigurationItems;
        private CommonStageConfigurationViewModel _selectedStageConfigurationItem;
        // Означает, что последний вызов процесса расчёта был успешен.
        private bool _lastBuildWasSuccessful;

        /// <summary>
        /// Results of the last recalculation; both stay null until one completes, and
        /// UpdateChartAsync does nothing while either is null. _statisticsData also acts as a
        /// cache: RecalculateAsync reuses it whenever its RequestPeriod equals the requested
        /// period.
        /// </summary>
        private ProcessingData _processingData;
        private StatisticsData _statisticsData;

        private ObservableCollection<EventViewModel> _finalEvents;

        /// <summary>
        /// Created in the constructor and set as DataContext of the chart and table views placed in
        /// the tab pages.
        /// </summary>
        private ChartViewModel _chartViewModel;
        private TableViewModel _tableViewModel;
        private TabControlViewModel _tabControlViewModel;

        #endregion Fields

        #region Properties

        public DateTime? BeginDate
        {
            get { return _beginDate; }
            set
            {
                _beginDate = value;
                // When the new begin lies after the end, the end moves to the begin's date with
                // the earlier of the two times of day. Example: begin 5th 10:00 and end 3rd 18:00
                // give end 5th 10:00; the nested EndDate setter then sees begin equal to end,
                // stops, and the indexer reports the empty period.
                if (_endDate.HasValue && _beginDate.HasValue && _beginDate.Value > _endDate.Value)
                {
                    TimeSpan timeSpan = _beginDate.Value.TimeOfDay < _endDate.Value.TimeOfDay
                        ? _beginDate.Value.TimeOfDay
                        : _endDate.Value.TimeOfDay;
                    EndDate = _beginDate.Value.Date.Add(timeSpan);
                }

                RaisePropertyChanged("BeginDate");
                // The recalculate command is created before the constructor first assigns
                // BeginDate, so this refresh always has a command to notify.
                _recalculateCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                // Mirror of the BeginDate rule: an end before the begin pulls the begin to the
                // end's date with the earlier time of day. Example: begin 5th 10:00 and new end
                // 3rd 18:00 give begin 3rd 10:00, and the nested BeginDate setter finds no
                // inversion.
                if (_endDate.HasValue && _beginDate.HasValue && _beginDate.Value > _endDate.Value)
                {
                    TimeSpan timeSpan = _beginDate.Value.TimeOfDay < _endDate.Value.TimeOfDay
                        ? _beginDate.Value.TimeOfDay
                        : _endDate.Value.TimeOfDay;
                    BeginDate = _endDate.Value.Date.Add(timeSpan);
                }

                RaisePropertyChanged("EndDate");
                _recalculateCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Id<see cref="Unit" />.
        /// </summary>
        public int UnitId
        {
            get { return _unitId; }
        }

        #endregion Properties

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed
        {
            // Subscribes without a lock: the handler is combined with the current delegate and
            // swapped in only if the field still holds that delegate; when another thread changed
            // it meanwhile, CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler<DialogResultEventArgs> handler = _requestCloseDialog;
                EventHandler<DialogResultEventArgs> prevHandler;
                do
                {
                    prevHandler = handler;
                    EventHandler<DialogResultEventArgs> newHandler =
                        (EventHandler<DialogResultEventArgs>) Delegate.Combine(prevHandler, value);
                    handler = Interlocked.CompareExchange(ref _requestCloseDialog, newHandler, prevHandler);
                } while (handler != prevHandler);
            }
            // Same compare-and-swap retry loop as add, using Delegate.Remove instead of
            // Delegate.Combine.
            remove
            {
                EventHandler<DialogResultEventArgs> handler = _requestCloseDialog;
                EventHandler<DialogResultEventArgs> prevHandler;
                do
                {
                    prevHandler = handler;
                    EventHandler<DialogResultEventArgs> newHandler =
                        (EventHandler<DialogResultEventArgs>) Delegate.Remove(prevHandler, value);
                    handler = Interlocked.CompareExchange(ref _requestCloseDialog, newHandler, prevHandler);
                } while (handler != prevHandler);
            }
        }

        public DialogHeaderSettings HeaderSettings
        {
            get { return _headerSettings; }
        }

        public DialogFooterSettings FooterSettings
        {
            get { return _footerSettings; }
        }

        #endregion IDialog

        #region Commands

        public DelegateCommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        public DelegateCommand SetDefaultConfigurationCommand
        {
            get { return _setDefaultConfigurationCommand; }
        }

        public DelegateCommand ImportConfigurationCommand
        {
            get { return _importConfigurationCommand; }
        }

        public DelegateCommand ExportConfigurationCommand
        {
            get { return _exportConfigurationCommand; }
        }

        public DelegateCommand RecalculateCommand
        {
            get { return _recalculateCommand; }
        }

        public DelegateCommand ShowChartSettingsCommand
        {
            get { return _showChartSettingsCommand; }
        }

        public DelegateCommand ChangeProcessingModeCommand
        {
            get { return _changeProcessingModeCommand; }
        }

        #endregion Commands

        public ObservableCollection<ProcessingModeViewModel> ProcessingModes
        {
            get { return _processingModes; }
        }

        public ProcessingModeViewModel SelectedProcessingMode
        {
            get { return _selectedProcessingMode; }
            // A new mode makes existing results stale, so the build is marked unsuccessful and
            // Save disabled until the next recalculation; the constructor writes the field
            // directly because _saveCommand, which this setter refreshes, does not exist yet at
            // that point.
            set
            {
                _selectedProcessingMode = value;
                RaisePropertyChanged("SelectedProcessingMode");
                LastBuildWasSuccessful = false;
            }
        }

        public ObservableCollection<CommonStageConfigurationViewModel> StageConfigurationItems
        {
            get { return _stageConfigurationItems; }
            set
            {
                _stageConfigurationItems = value;
                RaisePropertyChanged("StageConfigurationItems");
            }
        }

        public CommonStageConfigurationViewModel SelectedStageConfigurationItem
        {
            get { return _selectedStageConfigurationItem; }
            set
            {
                // Runs when the item being left is the preprocessing item, so global edits made
                // there reach every non-custom stage before another page displays it.
                if (_selectedStageConfigurationItem is AlgorithmConfigurationViewModel)
                {
                    ApplyAlgorithmSettings();
                }

                _selectedStageConfigurationItem = value;
                RaisePropertyChanged("SelectedStageConfigurationItem");

                // Redraws the chart and switches the table for the newly selected stage;
                // UpdateChartAsync returns at once when no recalculation has produced data yet.
                if (value != null)
                {
                    UpdateChartAsync(_statisticsData, _processingData, value.Index);
                }
            }
        }

        public bool LastBuildWasSuccessful
        {
            get { return _lastBuildWasSuccessful; }
            // Each change re-queries SaveCommand, whose CanExecute returns exactly this value.
            private set
            {
                _lastBuildWasSuccessful = value;
                RaisePropertyChanged("LastBuildWasSuccessful");
                _saveCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<EventViewModel> FinalEvents
        {
            get { return _finalEvents; }
            private set
            {
                _finalEvents = value;
                RaisePropertyChanged("FinalEvents");
            }
        }

        public ChartViewModel ChartViewModel
        {
            get { return _chartViewModel; }
            set
            {
                _chartViewModel = value;
                RaisePropertyChanged("ChartViewModel");
            }
        }

        public TableViewModel TableViewModel
        {
            get { return _tableViewModel; }
            set
            {
                _tableViewModel = value;
                RaisePropertyChanged("TableViewModel");
            }
        }

        public TabControlViewModel TabControlViewModel
        {
            get { return _tabControlViewModel; }
            set
            {
                _tabControlViewModel = value;
                RaisePropertyChanged("TabControlViewModel");
            }
        }

        public FuelAlgorithmExpertModeSettingsViewModel(int unitId, FuelLevelSensor fuelLevelSensor)
        {
            // A null sensor throws ArgumentNullException before any field is assigned.
            if (fuelLevelSensor == null)
            {
                throw new ArgumentNullException("fuelLevelSensor");
            }

            var continiousProcessingMode = new ProcessingModeViewModel(ProcessingMode.Continious);
            var chunkedProcessingMode = new ProcessingModeViewModel(ProcessingMode.Chunked);
            _processingModes = new ObservableCollection<ProcessingModeViewModel>(new[]
            {
                continiousProcessingMode,
                chunkedProcessingMode
            });
            // Chunked is the starting mode; the field is set directly for the reason given at the
            // SelectedProcessingMode setter.
            _selectedProcessingMode = chunkedProcessingMode;
            _changeProcessingModeCommand = new DelegateCommand(ChangeProcessingMode);

            _fuelLevelSensor = fuelLevelSensor;

            _saveCommand = new DelegateCommand(Save, CanSave);

            IReadOnlyList<CommonStageConfigurationViewModel> stages = null;
            // The initial plan uses the sensor's stored custom settings wrapped in a new
            // FuelCustomSettings; BuildProcessingPlan returns null when the tank volume is
            // unknown, and then the stage list starts empty.
            PlanBuildResult buildResult = BuildProcessingPlan(_fuelLevelSensor,
                new FuelCustomSettings(_fuelLevelSensor.FuelCustomSettings));
            if (buildResult != null)
            {
                stages = GenerateStages(buildResult.Plan);
            }

            if (stages != null)
            {
                _stageConfigurationItems = new ObservableCollection<CommonStageConfigurationViewModel>(stages);
                if (stages.Count > 0)
                {
                    // The preprocessing item is selected through the field, so the property
                    // setter's settings push and chart redraw do not run while the dialog is still
                    // being built.
                    _selectedStageConfigurationItem = stages[0];
                }
            }
            else
            {
                _stageConfigurationItems = new ObservableCollection<CommonStageConfigurationViewModel>();
            }

            _cancelCommand = new DelegateCommand(Cancel);

            _setDefaultConfigurationCommand = new DelegateCommand(SetDefaultConfiguration);
            _importConfigurationCommand = new DelegateCommand(ImportConfiguration);
            _exportConfigurationCommand = new DelegateCommand(ExportConfiguration, CanExportConfiguration);

            // Created before the dates are assigned below, since both date setters call
            // RaiseCanExecuteChanged on it.
            _recalculateCommand = new DelegateCommand(RecalculateAsync, CanRecalculate);

            _showChartSettingsCommand = new DelegateCommand(ShowChartSettings);

            DateTime date = DateTimeHelper.Now;
            // Example: if now is the 10th at 15:20, InitialPeriod.TotalDays - 1.0 is 2, so the
            // begin is the 8th 00:00 and the end the 10th 23:59:59, a valid period under
            // MaxPeriod.
            BeginDate = date.Date.AddDays(-(InitialPeriod.TotalDays - 1.0));
            EndDate = date.Date.Add(new TimeSpan(23, 59, 59));

            _chartViewModel = new ChartViewModel();
            // Each tab page hosts a view whose DataContext is the matching view model, and the
            // chart page is shown first.
            var chartTabItem = new TabItemViewModel(Resources.ChartCaption, null)
            {
                Content = new ChartView
                {
                    DataContext = _chartViewModel
                }
            };

            _tableViewModel = new TableViewModel();
            var tableTabItem = new TabItemViewModel(Resources.TableCaption, null)
            {
                Content = new TableView
                {
                    DataContext = _tableViewModel
                }
            };

            _tabControlViewModel = new TabControlViewModel();
            _tabControlViewModel.Pages.Add(chartTabItem);
            _tabControlViewModel.Pages.Add(tableTabItem);
            _tabControlViewModel.SelectedPage = chartTabItem;

            _unitId = unitId;

            _headerSettings = new DialogHeaderSettings(Resources.FuelLevelSensorConfigurationExpertModeDialogTitle);
            _footerSettings = new DialogFooterSettings();
        }

        private void ChangeProcessingMode()
        {
            // Steps to the next mode and wraps around: from Chunked at the last index 1 back to
            // Continious at 0. If the selection is not in the list, IndexOf gives -1 and the
            // increment yields 0. Assigning through the property invalidates the last build.
            int currentIndex = ProcessingModes.IndexOf(SelectedProcessingMode);

            if (currentIndex == ProcessingModes.Count - 1)
            {
                currentIndex = 0;
            }
            else
            {
                currentIndex++;
            }

            SelectedProcessingMode = ProcessingModes[currentIndex];
        }

        private bool CanSave()
        {
            return LastBuildWasSuccessful;
        }

        private void SetDefaultConfiguration()
        {
            try
            {
                // Rebuilds every stage from a plan made with an empty FuelCustomSettings; IsBusy
                // is reset by the finally on every path, including the early returns.
                IsBusy = true;

                PlanBuildResult buildResult = BuildProcessingPlan(_fuelLevelSensor, new FuelCustomSettings());
                if (buildResult?.Plan == null)
                {
                    DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelSensorNotConfigured);
                    return;
                }

                CommonStageConfigurationViewModel stageViewModel = SelectedStageConfigurationItem;
                // The selected position is remembered so the same page stays selected in the new
                // list; if the new list is shorter, the field keeps its previous value.
                int stageIndex = stageViewModel?.Index ?? 0;

                IReadOnlyList<CommonStageConfigurationViewModel> stages = GenerateStages(buildResult.Plan);
                if (stages == null)
                {
                    return;
                }

                _stageConfigurationItems = new ObservableCollection<CommonStageConfigurationViewModel>(stages);
                RaisePropertyChanged("StageConfigurationItems");

                if (stageIndex < stages.Count)
                {
                    stageViewModel = stages[stageIndex];
                    // Assigned through the field, so ApplyAlgorithmSettings and the chart redraw
                    // in the property setter do not run; the notification below updates the view
                    // instead.
                    _selectedStageConfigurationItem = stageViewModel;
                }
                RaisePropertyChanged("SelectedStageConfigurationItem");

                // Sets LastBuildWasSuccessful so Save becomes available after the reset.
                LastBuildWasSuccessful = true;
                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                // An exception in this method ends it without a message; the busy flag is cleared
                // here in all cases.
                IsBusy = false;
            }
        }

        private void ExportConfiguration()
        {
            // With no stage list there is nothing to export; CanExportConfiguration disables the
            // command in the same case.
            if (_stageConfigurationItems == null)
            {
                return;
            }

            var dialog = new SaveFileDialog
            {
                RestoreDirectory = true,
                Filter = Resources.AlgorithmCustomSettingsPresetExportDialogFilter,
            };

            // The file is chosen before any settings are gathered, so cancelling the dialog costs
            // no conversion work.
            bool? showResult = dialog.ShowDialog();
            if (showResult != true || string.IsNullOrEmpty(dialog.FileName))
            {
                return;
            }

            // Converts the current stage view models through GetConfiguration and
            // IxvozoV7.CreateCustomSettings; a null result ends the export without a message.
            FuelCustomSettings customSettings = GetCustomSettings();
            if (customSettings == null)
            {
                return;
            }

            string serializedSettings;
            // Serialization and file writing are wrapped separately so each failure shows its own
            // alert.
            try
            {
                serializedSettings = SerializeCustomSettings(customSettings);
            }
            catch (Exception)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_AlgorithmCustomSettingsPresetExportCannotSerialize);
                return;
            }

            try
            {
                // The StreamWriter path constructor creates the file or overwrites an existing
                // one.
                using (var streamWriter = new StreamWriter(dialog.FileName))
                {
                    streamWriter.Write(serializedSettings);
                }
            }
            catch (Exception)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_AlgorithmCustomSettingsPresetExportCannotWriteFile);
            }
        }

        private static string SerializeCustomSettings(FuelCustomSettings settings)
        {
            // Copies each key and value into a plain dictionary, giving JSON of the form
            // {"settings":{"id":"value",...}}; if a key repeats, the later value wins through the
            // indexer. DeserializeCustomSettings reads the same shape.
            var serializationObject = new FuelCustomSettingsDto
            {
                Settings = new Dictionary<string, string>(settings.Count)
            };

            foreach (var pair in settings)
            {
                serializationObject.Settings[pair.Key] = pair.Value;
            }

            return JsonConvert.SerializeObject(serializationObject);
        }

        /// <summary>
        /// OptIn serializes only members marked JsonProperty, so the file holds just the dictionary
        /// under the lower-case name "settings", which import must find.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        private class FuelCustomSettingsDto
        {
            [JsonProperty("settings")]
            public Dictionary<string, string> Settings { get; set; }
        }

        /// <summary>
        /// Builds settings from the current stage view models, so global values not yet pushed by
        /// ApplyAlgorithmSettings are read as the view models hold them now.
        /// </summary>
        public FuelCustomSettings GetCustomSettings()
        {
            return IxvozoV7.CreateCustomSettings(GetConfiguration(_stageConfigurationItems));
        }

        private bool CanExportConfiguration()
        {
            return _stageConfigurationItems != null;
        }

        /// <summary>
        ///     Импортирует настройки алгоритма из пользовательского файла.
        /// </summary>
        private void ImportConfiguration()
        {
            // The file is read whole, parsed as JSON and turned into a plan together with the
            // sensor; a null plan reports an invalid file, and null stages report a load failure.
            // Any exception from reading, parsing or plan building is logged and shown as one
            // general alert.
            var dialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = Resources.AlgorithmCustomSettingsPresetImportDialogFilter
            };

            bool? showResult = dialog.ShowDialog();
            if (showResult != true || string.IsNullOrEmpty(dialog.FileName))
            {
                return;
            }

            try
            {
                string serializedSettings;
                using (var streamReader = new StreamReader(dialog.FileName))
                {
                    serializedSettings = streamReader.ReadToEnd();
                }

                FuelCustomSettings importedSettings = DeserializeCustomSettings(serializedSettings);

                PlanBuildResult planBuildResult = BuildProcessingPlan(_fuelLevelSensor, importedSettings);
                if (planBuildResult?.Plan == null)
                {
                    DialogHelper.ShowAlertMessage(Resources.Error_AlgorithmCustomSettingsPresetImportInvalidFile);
                    return;
                }

                IReadOnlyList<CommonStageConfigurationViewModel> stages = GenerateStages(planBuildResult.Plan);
                if (stages == null)
                {
                    DialogHelper.ShowAlertMessage(Resources.Error_AlgorithmCustomSettingsPresetImportCannotLoadConfiguration);
                    return;
                }

                // Keeps the selected position like SetDefaultConfiguration, assigns through the
                // field, and leaves LastBuildWasSuccessful unchanged.
                CommonStageConfigurationViewModel stageViewModel = SelectedStageConfigurationItem;
                int stageIndex = stageViewModel?.Index ?? 0;

                _stageConfigurationItems = new ObservableCollection<CommonStageConfigurationViewModel>(stages);
                RaisePropertyChanged("StageConfigurationItems");

                if (stageIndex < stages.Count)
                {
                    stageViewModel = stages[stageIndex];
                    _selectedStageConfigurationItem = stageViewModel;
                }
                RaisePropertyChanged("SelectedStageConfigurationItem");

                // Success is reported with a fixed message rather than a resource string.
                DialogHelper.ShowMessage(
                    "Настройки пресета успешно импортированы.",
                    MessageButtons.OK);
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog.Error(exception);
                DialogHelper.ShowAlertMessage(Resources.Error_AlgorithmCustomSettingsPresetImportException);
            }
        }

        private static FuelCustomSettings DeserializeCustomSettings(string serializedConfig)
        {
            // Malformed JSON makes JsonConvert throw, which ImportConfiguration's catch handles.
            var deserializationObject = JsonConvert.DeserializeObject<FuelCustomSettingsDto>(serializedConfig);

            return new FuelCustomSettings(deserializationObject.Settings);
        }

        /// <summary>
        ///     Применяет глобальные настройки к настройкам всех ступеней, не использующих свои настройки.
        /// </summary>
        private void ApplyAlgorithmSettings()
        {
            // Depends on the layout where the preprocessing item sits at index 0; if that item is
            // not an AlgorithmConfigurationViewModel nothing changes. Stages with
            // UseCustomSettings keep their own values.
            if (_stageConfigurationItems == null || _stageConfigurationItems.Count == 0)
            {
                return;
            }

            var globalSettingsItem = _stageConfigurationItems[0] as AlgorithmConfigurationViewModel;
            if (globalSettingsItem != null)
            {
                IReadOnlyDictionary<string, SettingConfiguration> globalSettings = globalSettingsItem.GetGlobalSettings();

                for (int i = 1; i < _stageConfigurationItems.Count; i++)
                {
                    var stage = _stageConfigurationItems[i] as StageConfigurationViewModel;
                    if (stage == null || stage.UseCustomSettings)
                    {
                        continue;
                    }

                    // For each setting of a non-custom stage whose Id also appears among the
                    // global settings, the view model is replaced by one built from the global
                    // value; ids without setting info are left as they are. Example: a global
                    // value of 5 for some id replaces a stage's 3 for that id.
                    for (int j = 0; j < stage.Settings.Count; j++)
                    {
                        string settingId = stage.Settings[j].Id;
                        if (!globalSettings.ContainsKey(settingId))
                        {
                            continue;
                        }

                        ISettingInfo settingInfo = IxvozoV7InfoController.Instance.GetSettingInfo(settingId);
                        if (settingInfo == null)
                        {
                            continue;
                        }

                        SettingDescriptor descriptor = settingInfo.GetDescriptor();
                        // The replacement view model receives InvalidateCalculations, like those
                        // made by GenerateSettings, so later edits still disable Save.
                        stage.Settings[j] = SettingViewModelProvider.GenerateSettingViewModel(descriptor, globalSettings[settingId],
                            InvalidateCalculations);
                    }
                }
            }
        }

        private void ShowChartSettings()
        {
            // The settings window edits a view model built from the current visual settings;
            // nothing changes unless it closes with true.
            var viewModel = new ChartSettingsViewModel(ChartViewModel.VisualSettings);

            DialogHelper.ShowWindow(new ChartSettingsView { DataContext = viewModel }, viewModel, async result =>
            {
                if (result != true)
                {
                    return;
                }

                ChartViewModel.VisualSettings = viewModel.VisualSettings;

                CommonStageConfigurationViewModel stageViewModel = SelectedStageConfigurationItem;
                int stageIndex = stageViewModel?.Index ?? 0;
                // Redraws every chart with the stored data and current stage index, passing true
                // as the final argument.
                await ChartViewModel.RedrawAllChartsAsync(_statisticsData, _processingData, stageIndex, true);
            });
        }

        private static PlanBuildResult BuildProcessingPlan(FuelLevelSensor fuelSensor, FuelCustomSettings settingsV7)
        {
            // Returns null when the sensor or its tank volume is missing, so every caller checks
            // the result before using Plan.
            double? tankVolume = fuelSensor?.GetTankVolumeL();
            if (tankVolume == null)
            {
                return null;
            }

            var tank = new FuelTankParameters(tankVolume.Value, fuelSensor.GetFuelCalculator());
            // The allowing flag is true exactly when the sensor has an AllowingSensor, and a
            // missing transition interval becomes TimeSpan.Zero; settingsV7 is passed on as given,
            // including the null used by GenerateStages.
            var settings = Convert(fuelSensor.IxvoZoSettings, fuelSensor.AllowingSensor != null,
                fuelSensor.AllowingSensorTransitionInterval ?? TimeSpan.Zero);

            PlanBuildResult buildResult = IxvozoV7.BuildProcessingPlan(tank, settings, settingsV7);
            return buildResult;
        }


        /// <summary>
        ///     Построить и отобразить график на основе параметров, которые задал пользователь.
        /// </summary>
        private async void RecalculateAsync()
        {
            try
            {
                IsBusy = true;
                // Setting IsBusy and refreshing the command makes CanRecalculate disable it while
                // the run lasts; the finally undoes both on every path, early returns included.
                _recalculateCommand.RaiseCanExecuteChanged();

                // Fields are copied before the first await, so one run uses a single consistent
                // period, sensor, cache and stage list even if the user edits them while it waits.
                DateTime? beginDate = _beginDate;
                DateTime? endDate = _endDate;
                FuelLevelSensor fuelSensor = _fuelLevelSensor;
                StatisticsData statisticsData = _statisticsData;
                IReadOnlyList<CommonStageConfigurationViewModel> configurationItems = _stageConfigurationItems;
                CommonStageConfigurationViewModel selectedConfigurationItem = SelectedStageConfigurationItem;

                if (!IsPeriodValid(beginDate, endDate))
                {
                    return;
                }

                var period = new DateTimeRange(beginDate.Value, endDate.Value);

                // Запрос статистики.
                bool requestStatisticsData = true;
                StatisticsResult statisticsResult = null;
                // New statistics are fetched only when there is no cache or the period differs.
                // requestStatisticsData stays true when the cache is reused and becomes false
                // after a fetch; it is passed as the last argument of RedrawAllChartsAsync.
                if (statisticsData == null || statisticsData.RequestPeriod != period)
                {
                    requestStatisticsData = false;
                    try
                    {
                        statisticsResult = await GetStatisticsAsync(period, UnitId, fuelSensor);
                    }
                    catch (Exception exception)
                    {
                        DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_StatisticRequestCanceledOrException);
                        LogManager.ExceptionLog.Exception(ErrorLevel.Error, Resources.Error_FuelLevelAlgorithm_StatisticRequestCanceledOrException,
                            exception);
                    }

                    // When the request threw, statisticsResult is still null, so the exception
                    // alert is followed by the no-data alert before returning.
                    if (statisticsResult == null)
                    {
                        DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_StatisticRequestReturnedNoData);
                        return;
                    }

                    // A failed request carries its own text, which is shown as is.
                    if (statisticsResult.HasError)
                    {
                        DialogHelper.ShowAlertMessage(statisticsResult.ErrorText);
                        return;
                    }

                    statisticsData = statisticsResult.Statistics;
                }

                // Производим расчет.
                try
                {
                    // Global values are pushed into the stages first; configurationItems normally
                    // refers to the same collection, so the replaced setting view models are read
                    // below.
                    ApplyAlgorithmSettings();

                    IReadOnlyList<CommonStageConfigurationViewModel> updatedConfigurationItems = configurationItems;

                    AlgorithmConfiguration preprocessingAlgorithmConfiguration = null;
                    // With no stage items the configuration stays null, and the stage list is then
                    // generated from the plan the run produces.
                    if (updatedConfigurationItems != null && updatedConfigurationItems.Count > 0)
                    {
                        preprocessingAlgorithmConfiguration = GetConfiguration(updatedConfigurationItems);
                    }

                    // The selected stage's Index doubles as the chart stage index, defaulting to
                    // the preprocessing index 0.
                    int selectedStageIndex = selectedConfigurationItem?.Index ?? 0;

                    ProcessingMode processingMode = SelectedProcessingMode.ProcessingMode;
                    ProcessingData processingData = await BuildIxvozoAlgorithmResultAsync(statisticsData, fuelSensor,
                        preprocessingAlgorithmConfiguration, processingMode);

                    if (processingData != null)
                    {
                        // On a run that started with an empty list, the stages are filled from the
                        // processed plan and the preprocessing item is selected through the field;
                        // a failure to generate them marks the build unsuccessful.
                        if (updatedConfigurationItems == null || updatedConfigurationItems.Count == 0)
                        {
                            IReadOnlyList<CommonStageConfigurationViewModel> stages = GenerateStages(processingData.Plan);
                            if (stages == null || stages.Count == 0)
                            {
                                LastBuildWasSuccessful = false;
                                return;
                            }

                            var viewModels = new ObservableCollection<CommonStageConfigurationViewModel>(stages);
                            StageConfigurationItems = viewModels;
                            _selectedStageConfigurationItem = viewModels[0];
                            RaisePropertyChanged("SelectedStageConfigurationItem");
                        }

                        await ChartViewModel.RedrawAllChartsAsync(statisticsData, processingData, selectedStageIndex,
                            requestStatisticsData);
                        await TableViewModel.UpdateAsync(processingData);

                        IReadOnlyList<EventViewModel> finalEvents = BuildFinalEvents(processingData);

                        FinalEvents = new ObservableCollection<EventViewModel>(finalEvents);
                        // A build counts as successful only when the statistics hold at least one
                        // fuel point, so Save stays disabled for an empty period even after charts
                        // are drawn.
                        LastBuildWasSuccessful = StatisticsHaveFuelPoints(statisticsData);
                    }
                    else
                    {
                        LastBuildWasSuccessful = false;
                    }

                    // Stored even when processing failed; a null _processingData makes
                    // UpdateChartAsync skip redraws, while _statisticsData becomes the cache for
                    // the next run.
                    _processingData = processingData;
                    _statisticsData = statisticsData;
                }
                catch (Exception exception)
                {
                    // Calculation exceptions go to ExceptionPolicy, and the stored results keep
                    // their previous values.
                    ExceptionPolicy.Instance.HandleException(exception);
                }
            }
            finally
            {
                IsBusy = false;

                _recalculateCommand.RaiseCanExecuteChanged();
            }
        }

        private static bool StatisticsHaveFuelPoints(StatisticsData statisticsData)
        {
            // True only when every link in the chain is non-null and at least one fuel point
            // exists.
            return statisticsData != null && statisticsData.FuelSensorStatistics != null &&
                   statisticsData.FuelSensorStatistics.Points != null &&
                   statisticsData.FuelSensorStatistics.Points.Length > 0;
        }

        private bool CanRecalculate()
        {
            // Disabled while busy or while the period is missing, empty, reversed or longer than
            // MaxPeriod.
            return !IsBusy && IsPeriodValid(_beginDate, _endDate);
        }

        private static AlgorithmConfiguration GetConfiguration(IReadOnlyList<CommonStageConfigurationViewModel> configurationItems)
        {
            // Stage view models yield StageConfiguration objects in list order, while an
            // AlgorithmConfigurationViewModel supplies global, resampler and detector parts, a
            // later one overwriting an earlier one. The result is null when no algorithm item
            // exists or any of its three parts is null.
            IReadOnlyDictionary<string, SettingConfiguration> globalSettings = null;
            ResamplerConfiguration resamplerConfiguration = null;
            DetectorConfiguration detectorConfiguration = null;
            // Capacity Count - 1 reserves a slot for every item except the single preprocessing
            // item.
            var stageConfigurations = new List<StageConfiguration>(configurationItems.Count - 1);
            foreach (CommonStageConfigurationViewModel configurationViewModel in configurationItems)
            {
                var stageViewModel = configurationViewModel as StageConfigurationViewModel;
                if (stageViewModel != null)
                {
                    StageConfiguration stageConfiguration = stageViewModel.GetConfiguration();
                    stageConfigurations.Add(stageConfiguration);
                }
                else
                {
                    var algorithmConfiguration = configurationViewModel as AlgorithmConfigurationViewModel;
                    if (algorithmConfiguration != null)
                    {
                        globalSettings = algorithmConfiguration.GetGlobalSettings();
                        resamplerConfiguration = algorithmConfiguration.GetResamplerConfiguration();
                        detectorConfiguration = algorithmConfiguration.GetDetectorConfiguration();
                    }
                }
            }

            if (globalSettings == null || resamplerConfiguration == null || detectorConfiguration == null)
            {
                return null;
            }

            return new AlgorithmConfiguration(globalSettings, resamplerConfiguration, detectorConfiguration, stageConfigurations);
        }

        private static IReadOnlyList<EventViewModel> BuildFinalEvents(ProcessingData processingData)
        {
            FuelAlgorithmOutputData algorithmOutputData = processingData.Output;

            // Skipped null events still consume a number, because numbers follow the original
            // position: events a, null, b become 1 and 3.
            var viewModels = new List<EventViewModel>(algorithmOutputData.Events.Count);
            for (int eventNumber = 0; eventNumber < algorithmOutputData.Events.Count; eventNumber++)
            {
                FuelEvent fuelEvent = algorithmOutputData.Events[eventNumber];
                if (fuelEvent == null)
                {
                    continue;
                }

                viewModels.Add(new EventViewModel(fuelEvent, eventNumber + 1));
            }

            return viewModels;
        }

        private static async Task<StatisticsResult> GetStatisticsAsync(DateTimeRange period, int unitId, FuelLevelSensor fuelLevelSensor)
        {
            // Four statistics go out in one request, and the results are read back by position 0
            // to 3, so the order of this array and the casts below must match.
            StatisticsDefinition tpsd = new StatisticsDefinition(CoreStatisticsId.TrackPeriods, null);
            StatisticsDefinition nsd = new StatisticsDefinition(CoreStatisticsId.NavigationFiltration, null);
            StatisticsDefinition msd = new StatisticsDefinition(CoreStatisticsId.MotorModes, null);
            // The fuel sensor is requested as a logical sensor by its number, with timestamps and
            // values.
            var sensorDefinition = new SensorDefinition(SensorType.LogicalType, fuelLevelSensor.Number,
                SensorValueFormat.TimestampAndValue);
            var statisticsSettings = new SensorsStatisticsSettings(new[] {sensorDefinition});
            StatisticsDefinition ssd = new StatisticsDefinition(CoreStatisticsId.Sensors, statisticsSettings);

            // The chunk response arrives through a callback; the TaskCompletionSource lets it be
            // awaited after RequestStatistics returns its array.
            var chunkResultCompletionSource = new TaskCompletionSource<StatisticsChunkResponse>();

            IStatistics[] statisticsResult = await TrackStatisticsModel.Instance.RequestStatistics(unitId, period,
                new[] {tpsd, nsd, msd, ssd}, null, response =>
                {
                    chunkResultCompletionSource.SetResult(response);
                });

            StatisticsChunkResponse chunk = await chunkResultCompletionSource.Task;
            // A missing chunk, a missing array or an array without exactly four entries all
            // produce the same error result.
            if (chunk == null || statisticsResult == null || statisticsResult.Length != 4)
            {
                return new StatisticsResult(null, true, Resources.FuelLevelSensorConfigurationBuildStatisticRequestNullResult);
            }

            // An error code is turned into text by GetErrorText and inserted into the format
            // message.
            if (chunk.ErrorCode != null)
            {
                string error = string.Format(Resources.FuelLevelSensorConfigurationBuildStatisticRequestErrorMessage,
                    GetErrorText(chunk.ErrorCode.Value));
                return new StatisticsResult(null, true, error);
            }

            var trackPeriodsStatistics = statisticsResult[0] as TrackPeriodsStatistics;
            var navigationFiltrationStatistics = statisticsResult[1] as NavigationFiltrationStatistics;
            var motorModesStatistics = statisticsResult[2] as MotorModesStatistics;
            SensorsStatistics sensorsStatistics = statisticsResult[3] as SensorsStatistics;

            if (trackPeriodsStatistics == null || navigationFiltrationStatistics == null || motorModesStatistics == null ||
                sensorsStatistics == null)
            {
                return new StatisticsResult(null, true, Resources.FuelLevelSensorConfigurationBuildStatisticRequestBadResult);
            }

            // When the fuel sensor is absent from the response, a new empty SensorStatistics is
            // used, so StatisticsHaveFuelPoints later reports no points and the build cannot count
            // as successful.
            SensorStatistics fuelLevelStatistics = sensorsStatistics.FindSensor(sensorDefinition);
            if (fuelLevelStatistics == null)
            {
                fuelLevelStatistics = new SensorStatistics();
            }

            IReadOnlyList<AllowingSensorPoint> allowingPoints;
            // The allowing sensor is requested separately through StatisticsModel; a missing
            // response or missing sensor in it yields the no-data error.
            if (fuelLevelSensor?.AllowingSensor != null)
            {
                SensorDefinition allowingDefinition = fuelLevelSensor.AllowingSensor.GetDefinition();
                SensorsStatistics allowingStatistics =
                    await StatisticsModel.Instance.RequestSensorsStatistics(unitId, period, new[] {allowingDefinition});
                if (allowingStatistics == null)
                {
                    return new StatisticsResult(null, true, Resources.FuelLevelSensorConfigurationBuildStatisticNoDataLoaded);
                }

                SensorStatistics allowingSensorStatistics = allowingStatistics.FindSensor(allowingDefinition);
                if (allowingSensorStatistics == null)
                {
                    return new StatisticsResult(null, true, Resources.FuelLevelSensorConfigurationBuildStatisticNoDataLoaded);
                }

                // Each point's Value must hold a boxed bool, since the cast throws otherwise; null
                // points produce an empty list.
                var allowingPointsValues =
                    new List<AllowingSensorPoint>(allowingSensorStatistics?.Points?.Length ?? 0);
                allowingPointsValues.AddRange(
                    allowingSensorStatistics?.Points
                        ?.Select(x => new AllowingSensorPoint(x.Timestamp, (bool) x.Value)) ??
                    new AllowingSensorPoint[0]);
                allowingPoints = allowingPointsValues;
            }
            else
            {
                // Without an allowing sensor the list is empty, which CreateAllowingPeriods turns
                // into one not-allowing period over the whole range.
                allowingPoints = new AllowingSensorPoint[0];
            }

            var statistics = new StatisticsData(period, fuelLevelStatistics, trackPeriodsStatistics,
                navigationFiltrationStatistics, motorModesStatistics, allowingPoints);
            return new StatisticsResult(statistics, false, null);
        }

        /// <summary>
        ///     Результат запроса статистики.
        /// </summary>
        private class StatisticsResult
        {
            /// <summary>
            /// Error results carry null Statistics and success results carry data with null text;
            /// RecalculateAsync checks for a null result first, then HasError.
            /// </summary>
            public bool HasError { get; private set; }

            public string ErrorText { get; private set; }

            public StatisticsData Statistics { get; private set; }

            public StatisticsResult(StatisticsData statistics, bool hasError, string errorText = null)
            {
                HasError = hasError;
                ErrorText = errorText;
                Statistics = statistics;
            }
        }

        #region Build plan UI functions

        private static async Task<ProcessingData> BuildIxvozoAlgorithmResultAsync(StatisticsData statisticsData,
            FuelLevelSensor fuelSensor, AlgorithmConfiguration configuration, ProcessingMode processingMode)
        {
            // Converts the statistics into algorithm input types, builds a plan from the sensor
            // and configuration, runs the chosen mode and packs the results; each failure shows an
            // alert and returns null, which RecalculateAsync treats as a failed build.
            DateTimeRange period = statisticsData.RequestPeriod;
            IReadOnlyList<RawFuelPoint> rawFuelPoints = ConvertFuelPoints(statisticsData.FuelSensorStatistics.Points);
            IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod> trackPeriods = ConvertTrackPeriods(statisticsData.TrackPeriodStatistics.Periods);
            IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod> motorPeriods = ConvertMotorPeriods(statisticsData.MotorModesStatistics.Periods);
            IReadOnlyList<AllowingSensorPoint> allowingPoints = statisticsData.AllowingPoints;

            // Collects the debug log: continuous mode writes into it directly, chunked mode fills
            // it after combining chunks, and its log ends up in ProcessingData.
            var dataStorage = new DebugDataStorage();
            double? tankVolume = fuelSensor?.GetTankVolumeL();
            if (tankVolume == null)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_InvalidTankVolume);
                return null;
            }

            var tank = new FuelTankParameters(tankVolume.Value, fuelSensor.GetFuelCalculator());
            IxvozoSettings settings = Convert(fuelSensor.IxvoZoSettings, fuelSensor.AllowingSensor != null,
                fuelSensor.AllowingSensorTransitionInterval ?? TimeSpan.Zero);

            // The plan is built again here from the current configuration; a null plan stops the
            // run with an alert.
            PlanBuildResult buildResult = IxvozoV7.BuildProcessingPlan(tank, settings, configuration);
            if (buildResult.Plan == null)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_CannotBuildProcessingPlan);
                return null;
            }

            ProcessingPlan plan = buildResult.Plan;

            // The mode chosen by the user picks the executor; both get the same converted inputs
            // and storage.
            ExecutionResult executionResult = processingMode == ProcessingMode.Continious
                ? await ExecuteContinious(plan, period, rawFuelPoints, trackPeriods, motorPeriods, allowingPoints, dataStorage)
                : await ExecuteChunked(plan, period, rawFuelPoints, trackPeriods, motorPeriods, allowingPoints, dataStorage);

            // Input is null for results made by the single-argument ExecutionResult constructor,
            // so every algorithm error ends here with one general alert.
            if (executionResult?.Input == null || executionResult?.Output?.Data == null)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_AlgorithmFailedToGiveResult);
                return null;
            }

            FuelAlgorithmOutputData outputData = executionResult.Output.Data;

            // Only the presence of a descriptor is checked; its value is not used further.
            if (IxvozoV7.GetDescriptor(plan) == null)
            {
                DialogHelper.ShowAlertMessage(Resources.Error_FuelLevelAlgorithm_CannotFetchAlgorithmDescription);
                return null;
            }

            // The log is taken after execution so it includes what either executor stored.
            DebugDataLog debugData = dataStorage.GetLog();

            return new ProcessingData(tank, executionResult.Input, outputData, debugData, plan);
        }

        private static async Task<ExecutionResult> ExecuteChunked(ProcessingPlan plan, DateTimeRange statisticsPeriod,
            IReadOnlyList<RawFuelPoint> rawFuelPoints, IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod> trackPeriods,
            IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod> motorPeriods, IReadOnlyList<AllowingSensorPoint> allowingPoints,
            DebugDataStorage dataStorage)
        {
            try
            {
                var inputValues = new List<FuelAlgorithmInput>();

                // One iteration per calendar day, from the date of the period begin through the
                // date of the period end.
                DateTime lastDay = statisticsPeriod.Begin.Date;
                DateTime firstDay = statisticsPeriod.End.Date;
                for (DateTime day = lastDay; day <= firstDay; day = day.AddDays(1.0))
                {
                    // Each chunk's window spans 48 hours, from 12 hours before the day to 12 hours
                    // after it, so the algorithm sees data on both sides. Example: the 2nd gives
                    // 1st 12:00 to 3rd 12:00. Points are kept by Contains, while track and motor
                    // periods are kept if they intersect.
                    var dayPeriod = new DateTimeRange(day.AddHours(-12), day.AddDays(1).AddHours(12));
                    inputValues.Add(new FuelAlgorithmInput(dayPeriod,
                        rawFuelPoints.Where(x => dayPeriod.Contains(x.Timestamp)).ToArray(),
                        trackPeriods.Where(x => dayPeriod.IsIntersect(x.Period)).ToArray(),
                        motorPeriods.Where(x => dayPeriod.IsIntersect(x.Period)).ToArray(),
                        CreateAllowingPeriods(allowingPoints.Where(x => dayPeriod.Contains(x.Timestamp)).ToArray(), dayPeriod)));
                }

                // Each chunk runs in its own Task.Run with its own DebugDataStorage, so chunks
                // share no storage; an exception inside becomes an InternalError output, so
                // algorithm failures do not fault WhenAll.
                Task<ChunkExecutionData>[] chunkExecutionTasks =
                    inputValues.Select(x =>
                        Task.Run(() =>
                        {
                            var chunkDataStorage = new DebugDataStorage();

                            try
                            {
                                FuelAlgorithmOutput output = IxvozoV7.Process(plan, x, chunkDataStorage);
                                // The output range removes the 12-hour margins again: the window
                                // 1st 12:00 to 3rd 12:00 gives 2nd 00:00 to 3rd 00:00.
                                return new ChunkExecutionData(x, output, chunkDataStorage,
                                    new DateTimeRange(x.Period.Begin.AddHours(12), x.Period.End.AddHours(-12)));
                            }
                            catch (Exception)
                            {
                                return new ChunkExecutionData(x,
                                    new FuelAlgorithmOutput(FuelAlgorithmErrorCode.InternalError,
                                        Resources.Error_FuelLevelAlgorithm_AlgorithmExecutionFailed), chunkDataStorage,
                                    new DateTimeRange(x.Period.Begin.AddHours(12), x.Period.End.AddHours(-12)));
                            }
                        })).ToArray();

                ChunkExecutionData[] results = await Task.WhenAll(chunkExecutionTasks);

                // The combination also runs on the thread pool and catches its own failures below.
                ExecutionResult result = await Task.Run(() =>
                {
                    try
                    {
                        var combinedPoints = new List<FuelPoint>();
                        var combinedEvents = new List<FuelEvent>();
                        var stageDataMap = new Dictionary<int, MutableStageData>();
                        var combinedDetectedPoints = new List<FuelPoint>();
                        var combinedDetectedEvents = new List<FuelEvent>();
                        var combinedAllowingPeriods = new List<AllowingPeriod>();
                        // Chunks are handled in order of their output range begin, so every
                        // combined list comes out in time order.
                        foreach (var chunkResult in results.OrderBy(x => x.OutputRange.Begin))
                        {
                            if (chunkResult == null)
                            {
                                continue;
                            }

                            FuelAlgorithmErrorCode? errorCode = chunkResult.Output.ErrorCode;
                            // The earliest chunk with an error code ends the combination, and its
                            // output is returned alone without Input, which the caller reports as
                            // a failure.
                            if (errorCode != null)
                            {
                                return new ExecutionResult(chunkResult.Output);
                            }

                            FuelAlgorithmOutputData output = chunkResult.Output?.Data;
                            DebugDataLog log = chunkResult.DataStorage?.GetLog();
                            DateTimeRange period = chunkResult.OutputRange;
                            // Stage debug data is merged per stage Id across chunks, keeping only
                            // points and events inside each chunk's own day, so the overlapping
                            // margins are not counted twice.
                            foreach (FuelStorageData stageData in log.StageData)
                            {
                                if (!stageDataMap.TryGetValue(stageData.Id, out MutableStageData data))
                                {
                                    data = new MutableStageData(stageData.Id);
                                    stageDataMap[stageData.Id] = data;
                                }

                                data.Points.AddRange(
                                    stageData.Points.Where(x => period.Contains(x.Timestamp)));
                                data.Events.AddRange(
                                    stageData.Events.Where(x => period.Contains(x.Timestamp)));
                            }

                            // The same trimming to the chunk's day applies to final output and
                            // detection data.
                            combinedPoints.AddRange(output.Points.Where(x => period.Contains(x.Timestamp)));
                            combinedEvents.AddRange(output.Events.Where(x => period.Contains(x.Timestamp)));
                            combinedDetectedPoints.AddRange(log.DetectionData.Points.Where(x => period.Contains(x.Timestamp)));
                            combinedDetectedEvents.AddRange(log.DetectionData.Events.Where(x => period.Contains(x.Timestamp)));
                            // Allowing periods are clipped to the chunk's day. In order: fully
                            // inside is kept; begin inside is cut at the day's end; end inside
                            // starts at the day's begin; covering the day becomes the day;
                            // otherwise a zero-length period results, which the Duration filter
                            // drops. Example: day 2nd 00:00 to 3rd 00:00 and period 1st 20:00 to
                            // 2nd 04:00 give 2nd 00:00 to 2nd 04:00.
                            List<AllowingPeriod> tempAllowingPeriods = chunkResult.Input.AllowingPeriods
                                .Select(x =>
                                {
                                    if (period.Contains(x.Period))
                                    {
                                        return x;
                                    }

                                    if (period.Contains(x.Period.Begin))
                                    {
                                        return new AllowingPeriod(x.Allows, new DateTimeRange(x.Period.Begin, period.End));
                                    }

                                    if (period.Contains(x.Period.End))
                                    {
                                        return new AllowingPeriod(x.Allows, new DateTimeRange(period.Begin, x.Period.End));
                                    }

                                    if (x.Period.Contains(period))
                                    {
                                        return new AllowingPeriod(x.Allows, new DateTimeRange(period.Begin, period.End));
                                    }

                                    return new AllowingPeriod(x.Allows, new DateTimeRange(period.Begin, period.Begin));
                                })
                                .Where(x => x.Period.Duration > TimeSpan.Zero)
                                .ToList();
                            // A chunk left with no periods is marked not allowing for its whole
                            // day, so the combined timeline has no gap.
                            if (tempAllowingPeriods.Count == 0)
                            {
                                tempAllowingPeriods.Add(new AllowingPeriod(false, period));
                            }
                            combinedAllowingPeriods.AddRange(tempAllowingPeriods);
                        }

                        // Detection data is stored once after the loop, and stage data in
                        // ascending Id order.
                        dataStorage.Store(new FuelCandidateDetectionData(combinedDetectedPoints, combinedDetectedEvents));

                        foreach (var stageData in stageDataMap.OrderBy(x => x.Key))
                        {
                            dataStorage.Store(new FuelStorageData(stageData.Key, stageData.Value.Points,
                                stageData.Value.Events));
                        }

                        // Consecutive periods with the same Allows value, where one ends exactly
                        // where the next begins, become one. Example: true 1st 00:00 to 2nd 00:00,
                        // true 2nd 00:00 to 2nd 06:00 and false 2nd 06:00 to 3rd 00:00 give true
                        // 1st 00:00 to 2nd 06:00 and false 2nd 06:00 to 3rd 00:00.
                        List<AllowingPeriod> combinedAllowingPeriodsMerged = combinedAllowingPeriods.Aggregate(
                            new List<AllowingPeriod>(), (list, period) =>
                            {
                                if (list.Count == 0)
                                {
                                    list.Add(period);
                                    return list;
                                }

                                AllowingPeriod lastElement = list[list.Count - 1];
                                if (lastElement.Allows != period.Allows || lastElement.Period.End != period.Period.Begin)
                                {
                                    list.Add(period);
                                    return list;
                                }

                                list[list.Count - 1] = new AllowingPeriod(lastElement.Allows,
                                    new DateTimeRange(lastElement.Period.Begin, period.Period.End));
                                return list;
                            });

                        // The combined input covers the whole statistics period with the full raw
                        // lists and the merged allowing periods, so the result looks like one
                        // continuous run.
                        return new ExecutionResult(
                            new FuelAlgorithmInput(statisticsPeriod, rawFuelPoints, trackPeriods, motorPeriods,
                                combinedAllowingPeriodsMerged),
                            new FuelAlgorithmOutput(new FuelAlgorithmOutputData(combinedPoints, combinedEvents)));
                    }
                    catch (Exception)
                    {
                        // Failures while stitching get their own message, distinct from failures
                        // in a chunk or in splitting.
                        return new ExecutionResult(new FuelAlgorithmOutput(FuelAlgorithmErrorCode.InternalError,
                            Resources.Error_FuelLevelAlgorithm_AlgorithmResultCombinationFailed));
                    }
                });

                return result;
            }
            catch (Exception)
            {
                // Reached when building the daily inputs or awaiting the chunks throws.
                return new ExecutionResult(new FuelAlgorithmOutput(FuelAlgorithmErrorCode.InternalError,
                    Resources.Error_FuelLevelAlgorithm_PreprocessingFailed));
            }
        }

        /// <summary>
        /// Accumulates one stage's points and events across chunks; the capacity of 1000 is only an
        /// initial size.
        /// </summary>
        private sealed class MutableStageData
        {
            public readonly int Id;
            public readonly List<FuelPoint> Points;
            public readonly List<FuelEvent> Events;

            public MutableStageData(int id)
            {
                Id = id;
                Points = new List<FuelPoint>(1000);
                Events = new List<FuelEvent>();
            }
        }

        /// <summary>
        /// The single-argument constructor marks a failure by leaving Input null, which
        /// BuildIxvozoAlgorithmResultAsync checks.
        /// </summary>
        private sealed class ExecutionResult
        {
            public readonly FuelAlgorithmInput Input;
            public readonly FuelAlgorithmOutput Output;

            public ExecutionResult(FuelAlgorithmOutput output)
            {
                Input = null;
                Output = output;
            }

            public ExecutionResult(FuelAlgorithmInput input, FuelAlgorithmOutput output)
            {
                Input = input;
                Output = output;
            }
        }

        /// <summary>
        /// Pairs a chunk's input and output with its own debug storage and the day range whose
        /// results it contributes.
        /// </summary>
        private sealed class ChunkExecutionData
        {
            public readonly FuelAlgorithmInput Input;
            public readonly FuelAlgorithmOutput Output;
            public readonly DebugDataStorage DataStorage;
            public readonly DateTimeRange OutputRange;

            public ChunkExecutionData(FuelAlgorithmInput input, FuelAlgorithmOutput output, DebugDataStorage dataStorage,
                DateTimeRange outputRange)
            {
                Input = input;
                Output = output;
                DataStorage = dataStorage;
                OutputRange = outputRange;
            }
        }

        private static async Task<ExecutionResult> ExecuteContinious(ProcessingPlan plan, DateTimeRange statisticsPeriod,
            IReadOnlyList<RawFuelPoint> rawFuelPoints, IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod> trackPeriods,
            IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod> motorPeriods, IReadOnlyList<AllowingSensorPoint> allowingPoints,
            IFuelAlgorithmDataStorage debugDataStorage)
        {
            // The whole period forms one input processed on the thread pool, with allowing periods
            // built over the full range and debug data written straight into the caller's storage;
            // an exception becomes an InternalError output.
            ExecutionResult result = await Task.Run(() =>
            {
                try
                {
                    IReadOnlyList<AllowingPeriod> allowingPeriods = CreateAllowingPeriods(allowingPoints, statisticsPeriod);

                    var input = new FuelAlgorithmInput(statisticsPeriod, rawFuelPoints, trackPeriods, motorPeriods,
                        allowingPeriods);
                    var output = IxvozoV7.Process(plan, input, debugDataStorage);
                    return new ExecutionResult(input, output);
                }
                catch (Exception)
                {
                    return new ExecutionResult(new FuelAlgorithmOutput(FuelAlgorithmErrorCode.InternalError,
                        Resources.Error_FuelLevelAlgorithm_AlgorithmExecutionFailed));
                }
            });

            return result;
        }

        private static IReadOnlyList<AllowingPeriod> CreateAllowingPeriods(IReadOnlyList<AllowingSensorPoint> points,
            DateTimeRange dateTimeRange)
        {
            // No points means one not-allowing period over the whole range.
            if (points == null || points.Count == 0)
            {
                return new[] {new AllowingPeriod(false, dateTimeRange)};
            }

            // Walks the points starting with a not-allowing state at the range begin, skipping
            // points before it; each change of value closes the current period at that point's
            // timestamp. Points are taken in list order without sorting. Example: range 00:00 to
            // 24:00, points 02:00 true, 03:00 true, 05:00 false give false 00 to 02, true 02 to
            // 05, false 05 to 24.
            var periods = new List<AllowingPeriod>();
            DateTime begin = dateTimeRange.Begin;
            bool value = false;

            foreach (AllowingSensorPoint point in points)
            {
                if (point.Timestamp < dateTimeRange.Begin)
                {
                    continue;
                }

                bool newValue = point.Allows;
                if (newValue != value)
                {
                    // A change exactly at the range begin produces a zero-length false period
                    // first; the chunk combination drops such periods with its Duration filter.
                    periods.Add(new AllowingPeriod(value, new DateTimeRange(begin, point.Timestamp)));
                    begin = point.Timestamp;
                    value = newValue;
                }
            }

            // The last period runs from the last change to the range end and is skipped when the
            // begin has already reached the end.
            if (begin < dateTimeRange.End)
            {
                periods.Add(new AllowingPeriod(value, new DateTimeRange(begin, dateTimeRange.End)));
            }

            return periods;
        }

        private static IReadOnlyList<RawFuelPoint> ConvertFuelPoints(IReadOnlyCollection<SensorValuePoint> points)
        {
            var resultList = new List<RawFuelPoint>(points.Count);

            foreach (SensorValuePoint point in points)
            {
                // Each Value must hold a boxed double, since the cast throws otherwise; every
                // point gets false as its third argument.
                var item = new RawFuelPoint((double) point.Value, point.Timestamp, false);
                resultList.Add(item);
            }

            return resultList;
        }

        private static IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod> ConvertTrackPeriods(
            IReadOnlyCollection<TrackPeriod> trackPeriods)
        {
            // Copies each period and maps its type through ConvertTrackPeriodType.
            var resultList = new List<Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod>(trackPeriods.Count);

            foreach (TrackPeriod trackPeriod in trackPeriods)
            {
                resultList.Add(new Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriod(trackPeriod.Period, ConvertTrackPeriodType(trackPeriod.PeriodType)));
            }

            return resultList;
        }

        private static Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType ConvertTrackPeriodType(TrackPeriodType trackPeriodType)
        {
            switch (trackPeriodType)
            {
                case TrackPeriodType.Move:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.Move;
                case TrackPeriodType.Halt:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.Halt;
                case TrackPeriodType.TimeLack:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.TimeLack;
                case TrackPeriodType.Obscure:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.Obscure;
                case TrackPeriodType.NoData:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.NoData;
                // Types without their own case map to Move.
                default:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.TrackPeriodType.Move;
            }
        }

        private static Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType ConvertMotorPeriodType(MotorPeriodType motorPeriodType)
        {
            switch (motorPeriodType)
            {
                case MotorPeriodType.MotorOff:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorOff;
                case MotorPeriodType.MotorIdle:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorIdle;
                case MotorPeriodType.MotorWork:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorWork;
                case MotorPeriodType.RefrigeratorWork:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.RefrigeratorWork;
                case MotorPeriodType.ProgrammedMotorIndication:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.ProgrammedMotorIndication;
                case MotorPeriodType.ImpulseWork:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.ImpulseWork;
                // RollingOff is the one type whose target name differs.
                case MotorPeriodType.RollingOff:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.Rolling;
                case MotorPeriodType.Calculated:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.Calculated;
                case MotorPeriodType.MotorOverload:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorOverload;
                // Unknown and every type without its own case map to MotorOff.
                case MotorPeriodType.Unknown:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorOff;
                default:
                    return Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriodType.MotorOff;
            }
        }

        private static IReadOnlyList<Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod> ConvertMotorPeriods(IReadOnlyCollection<MotorPeriod> motorPeriods)
        {
            var resultList = new List<Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod>(motorPeriods.Count);

            foreach (MotorPeriod motorPeriod in motorPeriods)
            {
                // The period, engine-on and active-work flags are passed on unchanged; only the
                // type is mapped.
                resultList.Add(new Scout.Plugins.Core.Fuel.Contracts.Data.MotorPeriod(ConvertMotorPeriodType(motorPeriod.PeriodType), motorPeriod.Period,
                    motorPeriod.IsEngineOn, motorPeriod.IsActiveWork));
            }

            return resultList;
        }

        #endregion Build plan UI functions

        #region Dialog buttons pressed

        private void Save()
        {
            // Global values are pushed into non-custom stages first, so the stage view models hold
            // them when the dialog closes with true.
            ApplyAlgorithmSettings();
            _requestCloseDialog?.Invoke(this, new DialogResultEventArgs(true));
        }

        private void Cancel()
        {
            // Closes with false and leaves all state as it is.
            _requestCloseDialog?.Invoke(this, new DialogResultEventArgs(false));
        }

        #endregion Dialog buttons pressed

        #region Validation

        /// <summary>
        ///     Metod validacii.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // An empty or null name validates both dates. BeginDate is checked only for
                // presence; EndDate for presence, then span, then order, and the first failure's
                // message is returned. Example: 1st 00:00 to 16th 00:00 is 15 days, over
                // MaxPeriod; an end before the begin gives a negative span, so the order message
                // appears.
                if (string.IsNullOrEmpty(columnName) || columnName == "BeginDate")
                {
                    if (!BeginDate.HasValue)
                    {
                        return Resources.Error_StartDateIsNotSet;
                    }
                }

                if (string.IsNullOrEmpty(columnName) || columnName == "EndDate")
                {
                    if (!EndDate.HasValue)
                    {
                        return Resources.Error_EndDateIsNotSet;
                    }

                    if (BeginDate.HasValue)
                    {
                        if (EndDate.Value - BeginDate.Value > MaxPeriod)
                        {
                            return Resources.Error_MaxPeriodIs + MaxPeriod + Resources.Error_MaxPeriodIsDays;
                        }

                        if (EndDate.Value <= BeginDate.Value)
                        {
                            return Resources.Error_Period1IsFutureRelativeToPeriod2;
                        }
                    }
                }

                return base[columnName];
            }
        }

        private static bool IsPeriodValid(DateTime? beginDate, DateTime? endDate)
        {
            // Same rule as the indexer for the command: a strictly positive span up to and
            // including MaxPeriod, so exactly 14 days passes and 14 days plus one second fails.
            return beginDate.HasValue && endDate.HasValue && endDate.Value - beginDate.Value > TimeSpan.Zero &&
                   endDate.Value - beginDate.Value <= MaxPeriod;
        }

        #endregion Validation

        private static string GetErrorText(StatisticsErrorCode errorCode)
        {
            // Each statistics error code maps to its resource text, and codes without a case fall
            // back to the unknown-error text.
            switch (errorCode)
            {
                case StatisticsErrorCode.Unknown:
                    return Resources.StatisticsError_Unknown;

                case StatisticsErrorCode.CustomError:
                    return Resources.StatisticsError_CustomError;

                case StatisticsErrorCode.BadRequest:
                    return Resources.StatisticsError_BadRequest;

                case StatisticsErrorCode.NotFound:
                    return Resources.StatisticsError_NotFound;

                case StatisticsErrorCode.NotAccessed:
                    return Resources.StatisticsError_NotAccessed;

                case StatisticsErrorCode.NotLicensed:
                    return Resources.StatisticsError_NotLicensed;

                case StatisticsErrorCode.ProcessingError:
                    return Resources.StatisticsError_ProcessingError;

                case StatisticsErrorCode.Timeout:
                    return Resources.StatisticsError_Timeout;

                case StatisticsErrorCode.NoData:
                    return Resources.StatisticsError_NoData;

                case StatisticsErrorCode.Canceled:
                    return Resources.StatisticsError_Canceled;

                case StatisticsErrorCode.NoDataAccess:
                    return Resources.StatisticsError_NoDataAccess;

                case StatisticsErrorCode.TransportError:
                    return Resources.StatisticsError_TransportError;

                case StatisticsErrorCode.DataOverflow:
                    return Resources.StatisticsError_DataOverflow;

                case StatisticsErrorCode.QueueingError:
                    return Resources.StatisticsError_QueueingError;

                default:
                    return Resources.StatisticsError_Unknown;
            }
        }

        private static Scout.Plugins.Core.Fuel.Contracts.IxvozoSettings Convert(IxvoZoSettings ixvoZoSettings,
            bool useAllowing, TimeSpan allowingTransitionInterval)
        {
            // Without stored settings the defaults are used, and then useAllowing and the
            // transition interval are not applied.
            if (ixvoZoSettings == null)
            {
                return IxvozoSettings.CreateDefault();
            }

            // Every value comes from the sensor's settings except the allowing flag and interval,
            // taken from the parameters; CountFuelInBreaks is passed negated.
            return new Scout.Plugins.Core.Fuel.Contracts.IxvozoSettings(ixvoZoSettings.MinDurationBetweenEvents,
                ixvoZoSettings.CorrectionIntervalDuration, ixvoZoSettings.MinDefuelingVolumePercentsOfTankVolume,
                ixvoZoSettings.MinFuelingVolumePercentsOfTankVolume,
                ixvoZoSettings.IgnoreDefuelingAtMove, ixvoZoSettings.IgnoreFuelingAtMove, ixvoZoSettings.MinParkingDuration,
                useAllowing, allowingTransitionInterval, !ixvoZoSettings.CountFuelInBreaks,
                ixvoZoSettings.UseMinDefuelingVolumeLPerHour,
                ixvoZoSettings.MinDefuelingVolumeLPerHour, ixvoZoSettings.UseSpecialRulesWhenMotorOff);
        }

        private IReadOnlyList<CommonStageConfigurationViewModel> GenerateStages(ProcessingPlan plan)
        {
            // Builds the preprocessing item at index 0 from the global, resampler and detector
            // settings, then one stage item per plan stage with Index i + 1. Each settings list is
            // paired with a reference list from a plan built with null custom settings, and the
            // method returns null when that plan is missing.
            var items = new List<CommonStageConfigurationViewModel>(plan.StagePlanItems.Count);

            IReadOnlyList<SettingViewModel> globalSettingsViewModels =
                GenerateSettings(plan.GlobalSettingIds, plan.GlobalSettingsContainer);
            ResamplerPlanItem resamplerPlanItem = plan.ResamplerPlanItem;
            IReadOnlyList<SettingViewModel> resamplerSettingsViewModels =
                GenerateSettings(resamplerPlanItem.Descriptor.UsedSettings, resamplerPlanItem.SettingsContainer);
            DetectorPlanItem detectorPlanItem = plan.DetectorPlanItem;
            IReadOnlyList<SettingViewModel> detectorSettingsViewModels =
                GenerateSettings(detectorPlanItem.Descriptor.UsedSettings, detectorPlanItem.SettingsContainer);

            var preprocessingSettings = new AlgorithmConfigurationContainer
            {
                GlobalSettings = globalSettingsViewModels,
                UseResamplerCustomSettings = resamplerPlanItem.UseCustomSettings,
                ResamplerSettings = resamplerSettingsViewModels,
                ResamplerDescriptor = resamplerPlanItem.Descriptor,
                UseDetectorCustomSettings = detectorPlanItem.UseCustomSettings,
                DetectorSettings = detectorSettingsViewModels,
                DetectorDescriptor = detectorPlanItem.Descriptor
            };

            // The reference plan is built with settingsV7 null, and its values become the second
            // settings container of each item.
            ProcessingPlan prevPlan = BuildProcessingPlan(_fuelLevelSensor, null).Plan;
            if (prevPlan == null)
            {
                return null;
            }

            IReadOnlyList<SettingViewModel> prevGlobalSettingsViewModels =
                GenerateSettings(prevPlan.GlobalSettingIds, prevPlan.GlobalSettingsContainer);
            ResamplerPlanItem prevResamplerPlanItem = prevPlan.ResamplerPlanItem;
            IReadOnlyList<SettingViewModel> prevResamplerSettingsViewModels =
                GenerateSettings(prevResamplerPlanItem.Descriptor.UsedSettings, prevResamplerPlanItem.SettingsContainer);
            DetectorPlanItem prevDetectorPlanItem = prevPlan.DetectorPlanItem;
            IReadOnlyList<SettingViewModel> prevDetectorSettingsViewModels =
                GenerateSettings(prevDetectorPlanItem.Descriptor.UsedSettings, prevDetectorPlanItem.SettingsContainer);

            var prevPreprocessingSettings = new AlgorithmConfigurationContainer
            {
                GlobalSettings = prevGlobalSettingsViewModels,
                UseResamplerCustomSettings = prevResamplerPlanItem.UseCustomSettings,
                ResamplerSettings = prevResamplerSettingsViewModels,
                ResamplerDescriptor = prevResamplerPlanItem.Descriptor,
                UseDetectorCustomSettings = prevDetectorPlanItem.UseCustomSettings,
                DetectorSettings = prevDetectorSettingsViewModels,
                DetectorDescriptor = prevDetectorPlanItem.Descriptor
            };

            // Предобработка
            var initialConfigurationStage = new AlgorithmConfigurationViewModel(Resources.PreprocessingStageCaption,
                Resources.PreprocessingStageDescription, 0, preprocessingSettings, prevPreprocessingSettings,
                InvalidateCalculations);
            items.Add(initialConfigurationStage);

            for (int i = 0; i < plan.StagePlanItems.Count; i++)
            {
                StagePlanItem planItem = plan.StagePlanItems[i];
                // The reference values per stage are taken from the reference plan at the same
                // index; a stage the reference plan lacks is compared with itself.
                StagePlanItem prevPlanItem = i < prevPlan.StagePlanItems.Count ? prevPlan.StagePlanItems[i] : planItem;
                StageDescriptor descriptor = planItem.Descriptor;
                StageDescriptor prevDescriptor = prevPlanItem.Descriptor;
                IReadOnlyList<SettingViewModel> settings = GenerateSettings(descriptor.UsedSettings, planItem.SettingsContainer);
                IReadOnlyList<SettingViewModel> prevSettings =
                    GenerateSettings(prevDescriptor.UsedSettings, prevPlanItem.SettingsContainer);
                // Index i + 1 keeps each stage's Index equal to its position behind the
                // preprocessing item.
                var configurationStage = new StageConfigurationViewModel(i + 1, planItem.Descriptor, planItem.IsEnabled,
                    true, planItem.UseCustomSettings, settings, prevSettings, InvalidateCalculations);

                items.Add(configurationStage);
            }

            return items;
        }

        private IReadOnlyList<SettingViewModel> GenerateSettings(IReadOnlyList<string> usedSettings, ISettingsContainer settingsContainer)
        {
            // Keeps the order of usedSettings but skips ids missing from the container, without
            // setting info, or without a view model, so the list may be shorter than usedSettings.
            var list = new List<SettingViewModel>(usedSettings.Count);

            SettingConfiguration settingConfiguration;
            foreach (string settingId in usedSettings)
            {
                if (settingsContainer.TryGetSetting(settingId, out settingConfiguration))
                {
                    ISettingInfo settingInfo = IxvozoV7InfoController.Instance.GetSettingInfo(settingId);
                    if (settingInfo == null)
                    {
                        continue;
                    }

                    SettingDescriptor settingDescriptor = settingInfo.GetDescriptor();
                    SettingViewModel settingViewModel = SettingViewModelProvider.GenerateSettingViewModel(settingDescriptor,
                        settingConfiguration, InvalidateCalculations);
                    if (settingViewModel == null)
                    {
                        continue;
                    }

                    list.Add(settingViewModel);
                }
            }

            return list;
        }

        private void InvalidateCalculations()
        {
            // Passed to every setting view model; any call disables Save until the next successful
            // recalculation.
            LastBuildWasSuccessful = false;
        }

        private async void UpdateChartAsync(StatisticsData statisticsData, ProcessingData processingData, int index)
        {
            // Started without awaiting from the selection setter; before the first recalculation
            // there is no data to draw.
            if (processingData == null || statisticsData == null)
            {
                return;
            }

            try
            {
                // The busy flag disables the recalculate command while the current chart redraws,
                // and the finally restores it even when the redraw throws.
                IsBusy = true;
                _recalculateCommand.RaiseCanExecuteChanged();

                await ChartViewModel.RedrawCurrentChartAsync(statisticsData, processingData, index);

                // The table switches to the same stage index as the chart.
                TableViewModel.ChangeStage(index);
            }
            finally
            {
                IsBusy = false;
                _recalculateCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
