/*
 * Manages a unit's terminal-profile logical sensors and the editor shown for the selected one.
 * Setting TerminalProfile rebuilds Sensors from the profile's logical sensors. Selecting a sensor
 * builds a fresh editor through SensorEditorFactory, stores it in _sensorViewModels keyed by the
 * list item and creates its view. The add and remove commands open dialogs and, on confirmation,
 * change both Sensors and the profile's SensorsSettings together. Editor notifications recompute
 * IsValid over every stored editor and set IsChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.Units.Sensors.DeleteQuestions;
using Scout.Explorer.Modules.Units.Sensors.Logical.SensorSelector;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Properties;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    public sealed class LogicalSensorsViewModel : ViewModelBase
    {
        #region Fields

        private readonly UnitViewModel _unit;
        private TerminalProfileDto _terminalProfile;

        private ObservableCollection<SensorViewModel> _sensors;

        /// <summary>
        /// Holds one editor per sensor that has been selected; an entry is replaced on reselection
        /// and removed on delete, and a null value still counts when IsValid is computed.
        /// </summary>
        private readonly Dictionary<SensorViewModel, LogicalSensorViewModel> _sensorViewModels;

        private SensorViewModel _selectedSensor;
        private FrameworkElement _sensorView;

        #endregion

        #region Properties

        public UnitViewModel Unit
        {
            get { return _unit; }
        }

        public bool IsReadOnly
        {
            get { return !CanEdit; }
        }

        public bool CanEdit
        {
            // A null unit makes the screen read-only; IsReadOnly and both command guards derive
            // from this.
            get { return Unit != null && Unit.CanEdit; }
        }

        public TerminalProfileDto TerminalProfile
        {
            get
            {
                return _terminalProfile;
            }

            set
            {
                _terminalProfile = value;

                List<Sensor> sensors = new List<Sensor>();

                // A null profile or null settings gives an empty loop. Null entries and sensors
                // whose type SensorManager has no info for are left out of the list, though they
                // stay in the profile.
                foreach(Sensor sensor in _terminalProfile?.SensorsSettings?.GetLogicalSensors() ?? new Sensor[0])
                {
                    if(sensor == null)
                        continue;

                    var sensorInfo = SensorManager.Instance?.GetSensorInfo(sensor.SensorType);

                    if(sensorInfo == null)
                        continue;

                    sensors.Add(sensor);
                }

                // Sensors is null only when the profile is null; otherwise it is a new collection,
                // which may be empty.
                Sensors = _terminalProfile == null
                              ? null
                              : new ObservableCollection<SensorViewModel>(sensors.Select(sensor => new SensorViewModel(sensor, true)));

                RaisePropertyChanged("TerminalProfile");
            }
        }

        public ObservableCollection<SensorViewModel> Sensors
        {
            get
            {
                return _sensors;
            }

            private set
            {
                _sensors = value;
                RaisePropertyChanged("Sensors");
            }
        }

        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }

            set
            {
                _selectedSensor = value;
                RaisePropertyChanged("SelectedSensor");

                // Every selection, even of the same item again, builds a new editor; the
                // dictionary lookup on the next line relies on CreateNewLogicalSensorViewModel
                // having just stored that entry.
                if(SelectedSensor != null)
                {
                    CreateNewLogicalSensorViewModel(SelectedSensor);
                    SensorView = SensorEditorFactory.CreateSensorView(_sensorViewModels[SelectedSensor]);
                }
                else
                {
                    SensorView = null;
                }
            }
        }

        public FrameworkElement SensorView
        {
            get
            {
                return _sensorView;
            }

            private set
            {
                _sensorView = value;
                RaisePropertyChanged("SensorView");
            }
        }

        public DelegateCommand AddSensorsCommand { get; private set; }
        public DelegateCommand RemoveSensorCommand { get; private set; }

        #endregion

        #region .ctor

        internal LogicalSensorsViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            _sensorViewModels = new Dictionary<SensorViewModel, LogicalSensorViewModel>();

            _unit = unit;
            TerminalProfile = terminalProfile;
            // Selects the first sensor so an editor shows at once; with no profile or no sensors
            // this is null and SensorView stays null.
            SelectedSensor = Sensors?.FirstOrDefault();

            AddSensorsCommand = new DelegateCommand(OnAddSensors, CanEditCommandHandler);
            // Removal needs both edit rights and a current selection; OnAddSensors and the remove
            // callback call RaiseCanExecuteChanged to refresh this.
            RemoveSensorCommand = new DelegateCommand(OnRemoveSensor, () => CanEdit && SelectedSensor != null);
        }

        #endregion

        private bool CanEditCommandHandler()
        {
            return CanEdit;
        }

        #region Commands handlers

        public void OnAddSensors()
        {
            var viewModel = new SensorSelectorViewModel();
            // The callback acts only on an explicit true result, so cancelling or closing the
            // dialog adds nothing.
            DialogHelper.ShowWindow(new SensorSelectorView { Model = viewModel }, viewModel, dialogResult =>
                {
                    if(dialogResult == true)
                    {
                        AddSensors(viewModel.SelectedSensorTypes);
                    }
                });

            RemoveSensorCommand.RaiseCanExecuteChanged();
        }

        private void AddSensors(IEnumerable<SensorType> sensorTypes)
        {
            if(TerminalProfile == null)
                return;

            bool isChanged = false;

            var sensors = TerminalProfile.SensorsSettings;

            foreach(var sensorType in sensorTypes ?? new SensorType[0])
            {
                // Numbering checks the profile's full sensor list, not the filtered Sensors
                // collection, so sensors hidden from the list still reserve their numbers.
                var sensorNumber = GetNewLogicalSensorNumber(sensorType, sensors?.Sensors);
                var sensor = SensorManager.Instance?.CreateSensor(sensorType, sensorNumber);

                isChanged = true;

                Sensors?.Add(new SensorViewModel(sensor, true));
                TerminalProfile?.SensorsSettings?.AddSensor(sensor);
            }

            // Selects the last list item so the editor of the newest added sensor opens.
            if(Sensors != null && Sensors.Count > 0)
                SelectedSensor = Sensors.Last();

            if(isChanged)
                IsChanged = true;
        }

        /// <summary>
        /// Starts at the type's default number, or 0 when SensorManager has no info for the type,
        /// then steps up past every number already used by sensors of that type. Example: default 1
        /// with existing 1 and 2 gives 3.
        /// </summary>
        private ushort GetNewLogicalSensorNumber(SensorType sensorType, IList<Sensor> sensors)
        {
            var sensorInfo = SensorManager.Instance?.GetSensorInfo(sensorType);
            ushort number = sensorInfo != null ? sensorInfo.GetDefaultNumber() : (ushort)0;

            // For a singleton type the default number is returned unchanged, even if a sensor
            // already uses it.
            if(sensors != null && (sensorInfo == null || !sensorInfo.IsSingletone))
            {
                var numbers = sensors.Where(s => s != null && s.SensorType == sensorType).ToDictionary(s => s.Number, s => s);

                for(; numbers.ContainsKey(number); ++number)
                {}
            }

            return number;
        }

        public void OnRemoveSensor()
        {
            // Captures the list and the selection now, so the callback deletes the sensor that was
            // selected when the dialog opened.
            var list = Sensors;
            var sensorVM = SelectedSensor;

            if(list == null || sensorVM == null)
                return;

            var questionView = new DeleteLogicalSensorQuestionView
                {
                    DataContext = new DeleteLogicalSensorQuestionViewModel(sensorVM.Name)
                };

            DialogHelper.ShowCustomMessage(Resources.DeleteConfirmationTitle, Infrastructure.Client.Dialog.Message.MessageButtons.YesNo, questionView,
                dialogResult =>
                    {
                        // Anything other than an explicit true result cancels the deletion.
                        if(dialogResult != true)
                            return;

                        var sensors = Sensors;
                        var profile = TerminalProfile;

                        if(sensors == null)
                            return;

                        if(sensorVM.Sensor == null)
                            return;

                        if(profile?.SensorsSettings == null)
                            return;

                        // The index is taken before removal so the item that moves into that slot
                        // is selected next. Example: removing index 1 of 3 selects the former
                        // index 2; removing the last item selects the new last one; an empty list
                        // gives null.
                        int index = sensors.IndexOf(sensorVM);

                        sensors.Remove(sensorVM);
                        profile.SensorsSettings.RemoveSensor(sensorVM.Sensor);

                        LogicalSensorViewModel removedViewModel;
                        // Unsubscribes the removed editor so its later notifications no longer
                        // change IsValid or IsChanged.
                        if(_sensorViewModels.TryGetValue(sensorVM, out removedViewModel))
                        {
                            if(removedViewModel != null)
                                removedViewModel.PropertyChanged -= SensorPropertyChanged;
                            _sensorViewModels.Remove(sensorVM);
                        }

                        // Setting SelectedSensor builds a new editor; the removed sensor's entry
                        // is gone from _sensorViewModels and no longer counts toward IsValid.
                        SelectedSensor = Sensors.Count > index ? Sensors[index] : Sensors.LastOrDefault();
                        IsValid = _sensorViewModels.All(p => p.Value?.IsValid ?? false);

                        IsChanged = true;
                        RemoveSensorCommand.RaiseCanExecuteChanged();
                    });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the editor from SelectedSensor rather than the parameter; the only caller passes
        /// SelectedSensor, so the two match. The new editor is subscribed before the old one under
        /// the same key is unsubscribed and replaced, and a null editor is still stored.
        /// </summary>
        private void CreateNewLogicalSensorViewModel(SensorViewModel sensorViewModel)
        {
            var logicalSensorViewModel = SensorEditorFactory.CreateSensorViewModel(Unit, TerminalProfile, SelectedSensor);
            if(logicalSensorViewModel != null)
                logicalSensorViewModel.PropertyChanged += SensorPropertyChanged;

            if(_sensorViewModels.ContainsKey(sensorViewModel))
            {
                var oldLogicalSensorViewModel = _sensorViewModels[sensorViewModel];

                if(oldLogicalSensorViewModel != null)
                    oldLogicalSensorViewModel.PropertyChanged -= SensorPropertyChanged;

                _sensorViewModels[sensorViewModel] = logicalSensorViewModel;
            }
            else
            {
                _sensorViewModels.Add(sensorViewModel, logicalSensorViewModel);
            }

            // The editor is already subscribed, so this notification also runs
            // SensorPropertyChanged, which recomputes IsValid and sets IsChanged.
            logicalSensorViewModel?.RaisePropertyChanged("Model");
        }

        private void SensorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Editors raise no IsValid notification of their own, so validity is recomputed on
            // every editor property change. A null editor counts as invalid, so one sensor with
            // no editor makes the whole screen invalid.
            IsValid = _sensorViewModels.All(p => p.Value?.IsValid ?? false);

            // Any editor notification marks the screen changed, including the Model notification
            // raised when an editor is created.
            IsChanged = true;
        }

        #endregion
    }
}
