/*
 * Backs the RFD report settings dialog, reading and writing most options directly on one
 * RfdReportSettings instance and adding UI-only enable flags and font brushes. ValidateSettings
 * takes the report request and allows charts only for zero or one target. It then fills
 * AvailableSensors with the fuel-level sensors from that unit's terminal profile, led by an empty
 * placeholder entry. SetSettings can only match a stored consumption sensor against a list that is
 * already filled; while the list is still null, the selection stays null. GetSettings writes the
 * chosen sensor back as a type and number and returns a clone. IsValid demands a real sensor only
 * when charts and combined graphs are both on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd
{
    public class RfdReportSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        /// <summary>
        /// Placeholder entry with no sensor, always inserted at index 0 of AvailableSensors.
        /// IsValid rejects any selection for which this entry's HasSameSensor returns true.
        /// </summary>
        private readonly SensorViewModel _emptySensorViewModel;

        private DialogIcon _icon;

        /// <summary>
        /// Created once and shared by both font-colour properties, so bindings get the same brush
        /// instances each time.
        /// </summary>
        private readonly SolidColorBrush _enabledFontBrush;
        private readonly SolidColorBrush _disabledFontBrush;
        /// <summary>
        /// Store behind most bound properties; GetSettings hands out the result of Clone instead of
        /// this instance.
        /// </summary>
        private readonly RfdReportSettings _settings;

        /// <summary>
        /// These two enable flags are dialog state only and are never written to _settings.
        /// </summary>
        private bool _showCorrectionEnabled;
        private bool _showChartsEnabled;

        private SensorViewModel _selectedConsumptionSensor;
        private ObservableCollection<SensorViewModel> _availableSensors;

        public DialogIcon Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                RaisePropertyChanged(nameof(Icon));
            }
        }

        public RfdReportSettingsViewModel()
        {
            _enabledFontBrush = new SolidColorBrush(Colors.Black);
            _disabledFontBrush = new SolidColorBrush(Colors.DarkGray);

            _settings = new RfdReportSettings();
            _emptySensorViewModel = new SensorViewModel(null, true);
        }

        public bool NeedShowCharts
        {
            get => _settings.NeedShowCharts;
            set
            {
                // IsSensorSelectingEnabled, IsSelectingSensorComboboxVisible and IsValid all read
                // this value, so each is re-raised.
                _settings.NeedShowCharts = value;

                RaisePropertyChanged(nameof(NeedShowCharts));
                RaisePropertyChanged(nameof(IsSensorSelectingEnabled));
                RaisePropertyChanged(nameof(IsSelectingSensorComboboxVisible));
                RaiseIsValidChanged();
            }
        }

        public bool ShowDetailedConsumption
        {
            get => _settings.ShowDetailedConsumption;
            set
            {
                // Turning this on only enables the correction checkbox and leaves its value alone;
                // turning it off also clears ShowCorrectionVolume, so correction can't stay
                // checked without detail.
                _settings.ShowDetailedConsumption = value;
                if (_settings.ShowDetailedConsumption)
                {
                    ShowCorrectionVolumeEnabled = true;
                }
                else
                {
                    ShowCorrectionVolumeEnabled = false;
                    ShowCorrectionVolume = false;
                }
                RaisePropertyChanged(nameof(ShowDetailedConsumption));
            }
        }

        public bool ShowCorrectionVolume
        {
            get => _settings.ShowCorrectionVolume;
            set
            {
                _settings.ShowCorrectionVolume = value;
                RaisePropertyChanged(nameof(ShowCorrectionVolume));
            }
        }

        public bool ShowCorrectionVolumeEnabled
        {
            get => _showCorrectionEnabled;
            set
            {
                _showCorrectionEnabled = value;
                RaisePropertyChanged(nameof(ShowCorrectionVolumeEnabled));
                // ShowCorrectionVolumeFontColor is computed from this flag and has no setter of
                // its own, so it must be re-raised here.
                RaisePropertyChanged(nameof(ShowCorrectionVolumeFontColor));
            }
        }

        public Brush ShowCorrectionVolumeFontColor
        {
            get
            {
                if (!ShowCorrectionVolumeEnabled)
                {
                    return _disabledFontBrush;
                }
                return _enabledFontBrush;
            }
        }

        /// <summary>
        /// Set only by ValidateSettings, from the number of report targets.
        /// </summary>
        public bool ShowChartsEnabled
        {
            get => _showChartsEnabled;
            set
            {
                _showChartsEnabled = value;
                RaisePropertyChanged(nameof(ShowChartsEnabled));
                RaisePropertyChanged(nameof(ShowChartsFontColor));
                RaisePropertyChanged(nameof(IsSensorSelectingEnabled));

            }
        }

        public Brush ShowChartsFontColor
        {
            get
            {
                if (!ShowChartsEnabled)
                {
                    return _disabledFontBrush;
                }
                return _enabledFontBrush;
            }
        }

        public bool ShowMotorPeriods
        {
            get => _settings.ShowMotorPeriods;
            set
            {
                // The equality guard skips change notifications when the value is unchanged.
                if (value == _settings.ShowMotorPeriods) return;
                _settings.ShowMotorPeriods = value;
                RaisePropertyChanged(nameof(ShowMotorPeriods));
            }
        }

        public bool CombiningFuelLevelsAndConsumptionGraphs
        {
            get => _settings.CombiningFuelLevelsAndConsumptionGraphs;
            set
            {
                if (value == _settings.CombiningFuelLevelsAndConsumptionGraphs) return;
                _settings.CombiningFuelLevelsAndConsumptionGraphs = value;
                RaisePropertyChanged(nameof(CombiningFuelLevelsAndConsumptionGraphs));
                RaisePropertyChanged(nameof(IsSensorSelectingEnabled));
                RaisePropertyChanged(nameof(IsSelectingSensorComboboxVisible));
                RaiseIsValidChanged();
            }
        }

        public SensorViewModel SelectedConsumptionSensor
        {
            get => _selectedConsumptionSensor;
            set
            {
                _selectedConsumptionSensor = value;
                RaisePropertyChanged(nameof(SelectedConsumptionSensor));
                RaiseIsValidChanged();
            }
        }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get => _availableSensors;
            private set
            {
                _availableSensors = value;
                RaisePropertyChanged(nameof(AvailableSensors));

                RaisePropertyChanged(nameof(IsSensorSelectingEnabled));

            }
        }

        /// <summary>
        /// The list always starts with the empty entry, so a count above 2 means at least two real
        /// sensors; a null list makes the lifted comparison false. Example: placeholder plus one
        /// sensor gives 2, so the combobox shows but stays disabled and that sensor is
        /// auto-selected.
        /// </summary>
        public bool IsSensorSelectingEnabled => NeedShowCharts && CombiningFuelLevelsAndConsumptionGraphs && (AvailableSensors?.Count > 2); // 1 in list always (Empty)
        public bool IsSelectingSensorComboboxVisible => NeedShowCharts && CombiningFuelLevelsAndConsumptionGraphs;

        /// <summary>
        /// Only the sensor's type and number are stored, not the view model. The placeholder, whose
        /// Sensor is null, maps to null.
        /// </summary>
        public IReportSettings GetSettings()
        {
            var selectedConsumptionSensor = SelectedConsumptionSensor;
            if (selectedConsumptionSensor?.Sensor != null)
            {
                _settings.SelectedConsumptionSensor = new RfdSelectedConsumptionSensor
                {
                    Type = selectedConsumptionSensor.SensorType,
                    SensorNumber = selectedConsumptionSensor.Number
                };
            }
            else
            {
                _settings.SelectedConsumptionSensor = null;
            }

            return _settings.Clone();
        }

        public void SetSettings(IReportSettings reportSettings)
        {
            // Settings of any other type are ignored without error.
            var settings = reportSettings as RfdReportSettings;
            if (settings == null) return;

            NeedShowCharts = settings.NeedShowCharts;
            ShowDetailedConsumption = settings.ShowDetailedConsumption;
            // Applied after ShowDetailedConsumption, so the stored correction value is the one
            // kept, even though switching detail off clears it.
            ShowCorrectionVolume = settings.ShowCorrectionVolume;
            ShowMotorPeriods = settings.ShowMotorPeriods;
            CombiningFuelLevelsAndConsumptionGraphs = settings.CombiningFuelLevelsAndConsumptionGraphs;
            if (settings.SelectedConsumptionSensor != null)
            {
                // Matches on both type and number; when nothing matches, the result is null and
                // the fallback below picks a value.
                SelectedConsumptionSensor = AvailableSensors?.FirstOrDefault(x =>
                    x?.Sensor != null && x.SensorType == settings.SelectedConsumptionSensor.Type &&
                    x.Sensor.Number == settings.SelectedConsumptionSensor.SensorNumber);
            }
            else
            {
                SelectedConsumptionSensor = AvailableSensors?.FirstOrDefault();
            }

            // With selection disabled (charts off, graphs not combined, or fewer than two real
            // sensors), the first real sensor is forced, overriding the stored choice.
            if (!IsSensorSelectingEnabled)
            {
                SelectedConsumptionSensor = AvailableSensors?.FirstOrDefault(x => x?.Sensor != null);
            }

            // The last fallback is the first entry, which is the placeholder once the list has
            // loaded, or null while the list is still null.
            if (SelectedConsumptionSensor == null)
            {
                SelectedConsumptionSensor = AvailableSensors?.FirstOrDefault();
            }

            RaiseAllPropertiesChanged();
            RaiseIsValidChanged();
        }

        public void ValidateSettings(ReportRequestInfo reportRequest)
        {
            // A null request or null targets leaves every flag and the sensor list untouched.
            if (reportRequest?.ReportTargets == null) return;

            // Example: three targets give Length 3, so charts are disabled and switched off. One
            // target gives Length 1, so that unit's sensors load. Zero targets also pass and load
            // sensors for unit id 0, the default from FirstOrDefault.
            ShowChartsEnabled = reportRequest.ReportTargets.TargetIds.Length <= 1;
            if (!ShowChartsEnabled)
            {
                NeedShowCharts = false;
            }
            else
            {
                LoadSingleUnitTerminalSensors(reportRequest.ReportTargets.TargetIds.FirstOrDefault());
            }
            RaiseIsValidChanged();
        }

        /// <summary>
        /// Only constrains the dialog when charts and combined graphs are both on. Then the
        /// selection must be non-null and must not be the empty placeholder.
        /// </summary>
        public override bool IsValid => !NeedShowCharts || !CombiningFuelLevelsAndConsumptionGraphs ||
                                        (CombiningFuelLevelsAndConsumptionGraphs && SelectedConsumptionSensor != null && _emptySensorViewModel != null && !_emptySensorViewModel.HasSameSensor(SelectedConsumptionSensor));

        /// <summary>
        /// Explicit interface event that forwards subscriptions to the base IsValidChanged event.
        /// </summary>
        event EventHandler IReportSettingsViewModel.IsValidChanged
        {
            add => IsValidChanged += value;
            remove => IsValidChanged -= value;
        }

        private void LoadSingleUnitTerminalSensors(int unitId)
        {
            try
            {
                // The selection is cleared first so a sensor from an earlier unit can't survive.
                // If the unit lookup fails or yields null, the previous list remains and the
                // selection stays null.
                IsBusy = true;
                SelectedConsumptionSensor = null;
                if (UnitsModel.Instance.TryGetUnit(unitId, out var unit))
                {
                    if (unit == null)
                    {
                        return;
                    }

                    // IsBusy is reset in the finally block when this method returns, whether or
                    // not this callback has run by then.
                    UnitsModel.Instance.RequestTerminalProfile(unit, terminalProfile =>
                    {
                        if (terminalProfile == null)
                        {
                            return;
                        }

                        var sensorVms = new List<SensorViewModel>();
                        foreach (var sensor in terminalProfile.SensorsSettings.Sensors)
                        {
                            // Only the two fuel-level sensor types qualify for the consumption
                            // selection.
                            if (sensor.SensorType == SensorType.SensorDrivingModeFuelLevel || sensor.SensorType == SensorType.SensorMotorPeriodsFuelLevel)
                            {
                                sensorVms.Add(new SensorViewModel(sensor, true));
                            }
                        }

                        // The placeholder goes in at index 0 so that FirstOrDefault() returns it
                        // as the 'no sensor' choice.
                        sensorVms.Insert(0, _emptySensorViewModel);
                        // Assigning through the property raises AvailableSensors and
                        // IsSensorSelectingEnabled, so the check below sees the new count.
                        AvailableSensors = new ObservableCollection<SensorViewModel>(sensorVms);

                        // Same fallback order as SetSettings: force the first real sensor when
                        // selection is disabled, otherwise fall back to the placeholder.
                        if (!IsSensorSelectingEnabled)
                        {
                            SelectedConsumptionSensor = AvailableSensors.FirstOrDefault(x => x?.Sensor != null);
                        }

                        if (SelectedConsumptionSensor == null)
                        {
                            SelectedConsumptionSensor = AvailableSensors.FirstOrDefault();
                        }
                        RaiseIsValidChanged();

                    });
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and rethrown so the caller still sees it; the finally
                // block still clears IsBusy.
                LogManager.ExceptionLog.Error(exc);
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
