/*
 * Edits the settings of a report that maps six fixed positions to sensors, and checks the
 * requested period. ValidateSettings limits the period to 48 hours and, when the target is a unit
 * other than the last one, requests that unit's terminal profile. The callback fills every slot's
 * sensor list and calls UpdateSetting. UpdateSetting reapplies settings passed through
 * SetSettings, or hands profile sensors to unset slots in order, and GetSettings reads the slots
 * back out by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreReports.Rdm;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rdm
{
	public class RdmSettingsViewModel : ViewModelBase, IReportSettingsViewModel
	{
		/// <summary>
		/// Longest report period ValidateSettings accepts; set to 48 hours in the constructor.
		/// </summary>
		private readonly TimeSpan _maxReportDuration;
		private ObservableCollection<RdmReportSensorDefinitionViewModel> _sensorDefinitions;
		private string _errorText;
		/// <summary>
		/// Unit whose terminal profile was last requested; used to skip reloading the profile for
		/// the same unit.
		/// </summary>
		private int _unitId;
		private RdmReportSettings _settings;
		private DialogIcon _icon;

		public DialogIcon Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _icon; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_icon = value;
				RaisePropertyChanged(nameof(Icon));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RdmSettingsViewModel()
		{
			_maxReportDuration = TimeSpan.FromHours(48);
			SensorDefinitions = new ObservableCollection<RdmReportSensorDefinitionViewModel>();

			// Creates six slots numbered 0 to 5. Their sensor lists are empty, so each starts
			// unselected, and its definition is SensorType.Unknown with its position as the
			// number.
			for (byte i = 0; i < 6; i++)
			{
				SensorDefinitions.Add(new RdmReportSensorDefinitionViewModel(GetSensorCaption(i), i, new List<SensorViewModel>()));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetSensorCaption(byte sensorPosition)
		{
			return string.Format("{0}{1}. ", Resources.RdmSettingsViewModel_SensorCaption, sensorPosition);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IReportSettings GetSettings()
		{
			var reportSettings = new RdmReportSettings();
			byte index = 0;

			// Keys are slot positions in collection order, matching the byte keys that
			// UpdateSetting reads back.
			foreach (var sensorDefinition in SensorDefinitions)
			{
				reportSettings.SensorDefinitions?.Add(index, sensorDefinition.SensorDefinition);
				index++;
			}
			
			return reportSettings;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSettings(IReportSettings reportSettings)
		{
			_settings = reportSettings as RdmReportSettings;
			UpdateSetting();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSetting()
		{
			var assignedSensors = 0;
			var sensorDefinitions = _settings?.SensorDefinitions;

			// Relies on the six slots the constructor creates.
			for (byte i = 0; i < 6; i++)
			{
				var sensorViewModel = SensorDefinitions[i];

				if (sensorViewModel == null)
				{
					continue;
				}

				RdmReportSensorDefinition sensorDefinition = null;

				// A saved definition selects the sensor with the same number and type. If none
				// matches, the selection becomes null and the slot keeps its current number.
				if (_settings != null && sensorDefinitions?.TryGetValue(i, out sensorDefinition) == true && sensorDefinition != null)
				{
					// set selected sensor if found
					int sensorNumber = sensorDefinition.SensorNumber;
					SensorType sensorType = sensorDefinition.SensorType;
					sensorViewModel.SelectedSensor = sensorViewModel.Sensors?.FirstOrDefault(sensor => (sensor?.Number) == sensorNumber && sensor.SensorType == sensorType);
				}
				else
				{
					// assign sensors from terminal profile
					if (assignedSensors < sensorViewModel.Sensors?.Count)
					{
						SensorViewModel sensor = sensorViewModel.Sensors?[assignedSensors];

						if (sensor != null)
						{
							sensorViewModel.SensorNumber = sensor.Number;
						}

						assignedSensors++;
					}
					else
					{
						sensorViewModel.SensorNumber = i;
					}
				}
			}
		}

		public ObservableCollection<RdmReportSensorDefinitionViewModel> SensorDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sensorDefinitions; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _sensorDefinitions = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ValidateSettings(ReportRequestInfo reportRequest)
		{
			if (reportRequest == null)
			{
				IsValid = false;
				return;
			}

			// A period of exactly 48 hours is still valid.
			if (reportRequest.Period.Duration <= _maxReportDuration)
			{
				ErrorText = string.Empty;
				IsValid = true;
			}
			else
			{
				ErrorText = Resources.RdmSettingsViewModel_MaxDurationErrorText;
				IsValid = false;
			}

			if (reportRequest.ReportTargets?.TargetIds == null)
			{
				return;
			}

			if (reportRequest.ReportTargets.TargetIds.Length == 0)
			{
				return;
			}

			switch (reportRequest.ReportTargets.ReportTargetInfo.ReportTargetType)
			{
				case Scout.Plugins.Core.Reports.Targets.ReportTargetType.Unit:
					int unitId = reportRequest.ReportTargets.TargetIds[0];

					// Only the first target id is used, and the profile is reloaded only when that
					// unit changes.
					if (_unitId == unitId)
					{
						return;
					}

					_unitId = unitId;

					if (UnitsModel.Instance.TryGetUnit(unitId, out UnitViewModel unit))
					{
						// Loading finishes in OnTerminalProfileLoaded, which rebuilds the slot
						// lists.
						UnitsModel.Instance.RequestTerminalProfile(unit, OnTerminalProfileLoaded);
					}
					break;
			}
		}

		public string ErrorText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _errorText; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_errorText = value;
				RaisePropertyChanged(nameof(ErrorText));
			}
		}

		event EventHandler IReportSettingsViewModel.IsValidChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { base.IsValidChanged += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { base.IsValidChanged -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTerminalProfileLoaded(TerminalProfileDto profile)
		{
			// A null profile gives an empty sensor list, so every slot loses its candidates.
			SensorCollection sensorCollection = profile?.SensorsSettings ?? new SensorCollection(new NavigationValidationOptions());
			var sensors = new List<SensorViewModel>(sensorCollection.Sensors.Count);

			if (profile != null)
			{
				// The power sensor comes first, followed by all non-logical sensors.
				sensors.Add(new SensorViewModel(sensorCollection.PowerSensor, true));
				sensors.AddRange(sensorCollection.Sensors.Where(sensor => !(sensor is ILogicalSensor)).Select(sensor => new SensorViewModel(sensor, true)));
			}

			foreach (var sensorDefinition in _sensorDefinitions)
			{
				// Every slot gets the same list, so UpdateSetting's shared counter hands out
				// consecutive entries across the slots.
				sensorDefinition.Sensors = sensors;
			}

			UpdateSetting();
		}
	}
}
