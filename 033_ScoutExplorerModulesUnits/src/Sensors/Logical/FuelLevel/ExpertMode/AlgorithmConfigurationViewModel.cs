/*
 * Holds the editable settings of one fuel-level algorithm stage as three lists: global, resampler
 * and detector. Each list has a defaults lookup built from a second container. When a stage's
 * custom flag is off, any of its entries whose Id matches a global setting are rebuilt from that
 * global's configuration. This happens for the whole list through the ApplyAll methods, and for
 * one setting through PropertyChanged handlers attached to each global setting. Reset commands
 * swap entries for copies of defaults by Id and then reapply the globals. The Get methods turn the
 * current state into configuration objects for the plugin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Fuel.IxvoZo.V7;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
	internal sealed class AlgorithmConfigurationViewModel : CommonStageConfigurationViewModel
	{
		private readonly ResamplerDescriptor _resamplerDescriptor;
		private readonly DetectorDescriptor _detectorDescriptor;

		#region Settings

		public DelegateCommand SetDefaultGlobalSettingsCommand { get; private set; }
		public DelegateCommand SetDefaultResamplerSettingsCommand { get; private set; }
		public DelegateCommand SetDefaultDetectorSettingsCommand { get; private set; }

		/// <summary>
		/// Defaults keyed by Id, filled once in the constructor; if an Id repeats, the last entry
		/// wins. Reset code puts copies of these into the live lists, never the default instances
		/// themselves.
		/// </summary>
		private readonly Dictionary<string, SettingViewModel> _defaultGlobalSettings;

		private ObservableCollection<SettingViewModel> _globalSettings;

		public ObservableCollection<SettingViewModel> GlobalSettings
		{
			get { return _globalSettings; }
			private set
			{
				_globalSettings = value;
				RaisePropertyChanged(() => GlobalSettings);
			}
		}

		private bool _useResamplerCustomSettings;
		/// <summary>
		/// Turning the flag off at once overwrites matching resampler entries with the current
		/// global values. The reset command is refreshed here because its CanExecute depends on
		/// this flag.
		/// </summary>
		public bool UseResamplerCustomSettings
		{
			get { return _useResamplerCustomSettings; }
			set
			{
				_useResamplerCustomSettings = value;

				if (!_useResamplerCustomSettings)
				{
					ApplyAllResamplerGlobalSettings();
				}

				RaisePropertyChanged(() => UseResamplerCustomSettings);
				SetDefaultResamplerSettingsCommand.RaiseCanExecuteChanged();
				WasChanged();
			}
		}

		private readonly Dictionary<string, SettingViewModel> _defaultResamplerSettings;

		private ObservableCollection<SettingViewModel> _resamplerSettings;

		public ObservableCollection<SettingViewModel> ResamplerSettings
		{
			get { return _resamplerSettings; }
			private set
			{
				_resamplerSettings = value;
				RaisePropertyChanged(() => ResamplerSettings);
			}
		}

		private bool _useDetectorCustomSettings;
		/// <summary>
		/// Mirrors UseResamplerCustomSettings for the detector list and its reset command.
		/// </summary>
		public bool UseDetectorCustomSettings
		{
			get { return _useDetectorCustomSettings; }
			set
			{
				_useDetectorCustomSettings = value;

				if (!_useDetectorCustomSettings)
				{
					ApplyAllDetectorGlobalSettings();
				}

				RaisePropertyChanged(() => UseDetectorCustomSettings);
				SetDefaultDetectorSettingsCommand.RaiseCanExecuteChanged();
				WasChanged();
			}
		}

		private readonly Dictionary<string, SettingViewModel> _defaultDetectorSettings;

		private ObservableCollection<SettingViewModel> _detectorSettings;

		public ObservableCollection<SettingViewModel> DetectorSettings
		{
			get { return _detectorSettings; }
			private set
			{
				_detectorSettings = value;
				RaisePropertyChanged(() => DetectorSettings);
			}
		}

		#endregion

		#region Construction

		/// <summary>
		/// Step order matters. Each custom flag is set before its list exists, so the setter's
		/// ApplyAll call returns early on the null list. The explicit ApplyAll calls at the end do
		/// the real first sync.
		/// </summary>
		public AlgorithmConfigurationViewModel(
			string name,
			string description,
			int index,
			AlgorithmConfigurationContainer container,
			AlgorithmConfigurationContainer defaultContainer,
			Action wasChanged)
			:
				base(name, description, index, false, true, wasChanged)
		{
			#region Algorithm
			_resamplerDescriptor = container.ResamplerDescriptor;
			_detectorDescriptor = container.DetectorDescriptor;
			#endregion

			#region Settings
			SetDefaultGlobalSettingsCommand = new DelegateCommand(SetDefaultGlobalSettingsExecute);
			SetDefaultResamplerSettingsCommand = new DelegateCommand(SetDefaultResamplerSettingsExecute, CanSetDefaultResamplerSettingsExecute);
			SetDefaultDetectorSettingsCommand = new DelegateCommand(SetDefaultDetectorSettingsExecute, CanSetDefaultDetectorSettingsExecute);

			_defaultGlobalSettings = new Dictionary<string, SettingViewModel>(defaultContainer.GlobalSettings.Count);
			foreach (var st in defaultContainer.GlobalSettings)
			{
				_defaultGlobalSettings[st.Id] = st;
			}

			// Only global entries get the PropertyChanged handler, because editing one of them is
			// what pushes values into the stage lists.
			GlobalSettings = new ObservableCollection<SettingViewModel>(container.GlobalSettings);
			foreach (var globalSetting in GlobalSettings)
			{
				globalSetting.PropertyChanged += OnSettngPropertyChanged;
			}

			// At this point _resamplerSettings is still null, so setting the flag only stores it
			// and raises notifications.
			UseResamplerCustomSettings = container.UseResamplerCustomSettings;
			_defaultResamplerSettings = new Dictionary<string, SettingViewModel>(defaultContainer.ResamplerSettings.Count);
			foreach (var st in defaultContainer.ResamplerSettings)
			{
				_defaultResamplerSettings[st.Id] = st;
			}
			ResamplerSettings = new ObservableCollection<SettingViewModel>(container.ResamplerSettings);

			UseDetectorCustomSettings = container.UseDetectorCustomSettings;
			_defaultDetectorSettings = new Dictionary<string, SettingViewModel>(defaultContainer.DetectorSettings.Count);
			foreach (var st in defaultContainer.DetectorSettings)
			{
				_defaultDetectorSettings[st.Id] = st;
			}
			DetectorSettings = new ObservableCollection<SettingViewModel>(container.DetectorSettings);

			// Both lists now exist, so any stage whose custom flag is off takes the current global
			// values.
			ApplyAllResamplerGlobalSettings();
			ApplyAllDetectorGlobalSettings();
			#endregion
		}
		#endregion

		/// <summary>
		/// When custom is off the settings dictionary is left empty and only the false flag is
		/// passed on. When it is on, each detector entry's configuration is stored by Id, and a
		/// repeated Id keeps the last one.
		/// </summary>
		public DetectorConfiguration GetDetectorConfiguration()
		{
			Dictionary<string, SettingConfiguration> st;
			if (UseDetectorCustomSettings)
			{
				st = new Dictionary<string, SettingConfiguration>(DetectorSettings.Count);
				foreach (var detectorSetting in DetectorSettings)
				{
					st[detectorSetting.Id] = detectorSetting.GetConfiguration();
				}
			}
			else
			{
				st = new Dictionary<string, SettingConfiguration>();
			}

			return new DetectorConfiguration(
				_detectorDescriptor.TypeId,
				_detectorDescriptor.Version,
				UseDetectorCustomSettings,
				st);
		}

		/// <summary>
		/// Same scheme as GetDetectorConfiguration, using the resampler descriptor and list.
		/// </summary>
		public ResamplerConfiguration GetResamplerConfiguration()
		{
			Dictionary<string, SettingConfiguration> st;
			if (UseResamplerCustomSettings)
			{
				st = new Dictionary<string, SettingConfiguration>(ResamplerSettings.Count);
				foreach (var resamplerSetting in ResamplerSettings)
				{
					st[resamplerSetting.Id] = resamplerSetting.GetConfiguration();
				}
			}
			else
			{
				st = new Dictionary<string, SettingConfiguration>();
			}

			return new ResamplerConfiguration(
				_resamplerDescriptor.TypeId,
				_resamplerDescriptor.Version,
				UseResamplerCustomSettings,
				st);
		}

		#region Settings

		/// <summary>
		/// Snapshot of every global entry's configuration keyed by Id, built fresh on each call.
		/// </summary>
		public IReadOnlyDictionary<string, SettingConfiguration> GetGlobalSettings()
		{
			var settings = new Dictionary<string, SettingConfiguration>(GlobalSettings.Count);
			foreach (var setting in GlobalSettings)
			{
				settings[setting.Id] = setting.GetConfiguration();
			}

			return settings;
		}

		/// <summary>
		/// Each old entry is unsubscribed before the new one is subscribed, so an entry kept
		/// because its Id has no default does not end up with the handler attached twice. The order
		/// follows the current list, and Ids that exist only in the defaults are not added. Both
		/// stages are then resynced, and each one skips the sync if its custom flag is on.
		/// </summary>
		private void SetDefaultGlobalSettingsExecute()
		{
			var settings = new List<SettingViewModel>(_globalSettings.Count);
			foreach (var oldSetting in _globalSettings)
			{
				oldSetting.PropertyChanged -= OnSettngPropertyChanged;

				var newSetting = _defaultGlobalSettings.ContainsKey(oldSetting.Id)
					? _defaultGlobalSettings[oldSetting.Id].Copy()
					: oldSetting;
				newSetting.PropertyChanged += OnSettngPropertyChanged;
				settings.Add(newSetting);
			}

			GlobalSettings = new ObservableCollection<SettingViewModel>(settings);

			ApplyAllResamplerGlobalSettings();
			ApplyAllDetectorGlobalSettings();
		}

		/// <summary>
		/// Entries with a known default Id become fresh copies, and the rest are kept as they are,
		/// in their current order.
		/// </summary>
		private void SetDefaultResamplerSettingsExecute()
		{
			var settings = new List<SettingViewModel>(_resamplerSettings.Count);
			foreach (var oldSetting in _resamplerSettings)
			{
				if (_defaultResamplerSettings.ContainsKey(oldSetting.Id))
				{
					var newSetting = _defaultResamplerSettings[oldSetting.Id].Copy();
					settings.Add(newSetting);
				}
				else
				{
					settings.Add(oldSetting);
				}
			}

			ResamplerSettings = new ObservableCollection<SettingViewModel>(settings);

			ApplyAllResamplerGlobalSettings();
		}

		private bool CanSetDefaultResamplerSettingsExecute()
		{
			return UseResamplerCustomSettings;
		}

		/// <summary>
		/// Detector counterpart of SetDefaultResamplerSettingsExecute.
		/// </summary>
		private void SetDefaultDetectorSettingsExecute()
		{
			var settings = new List<SettingViewModel>(_detectorSettings.Count);
			foreach (var oldSetting in _detectorSettings)
			{
				if (_defaultDetectorSettings.ContainsKey(oldSetting.Id))
				{
					var newSetting = _defaultDetectorSettings[oldSetting.Id].Copy();
					settings.Add(newSetting);
				}
				else
				{
					settings.Add(oldSetting);
				}
			}

			DetectorSettings = new ObservableCollection<SettingViewModel>(settings);

			ApplyAllDetectorGlobalSettings();
		}

		private bool CanSetDefaultDetectorSettingsExecute()
		{
			return UseDetectorCustomSettings;
		}

		/// <summary>
		/// Any property change on a global entry, whatever the property, triggers a resync of that
		/// one setting.
		/// </summary>
		private void OnSettngPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			ApplyGlobalSetting(sender as SettingViewModel);
		}

		/// <summary>
		/// A null argument, for example a sender that is not a SettingViewModel, is ignored. For
		/// example, if global "X" changes while resampler custom is off and detector custom is on,
		/// only resampler entries with Id "X" are rebuilt. Entries are replaced by index rather
		/// than edited, and the collection notification is raised even when nothing matched.
		/// </summary>
		private void ApplyGlobalSetting(SettingViewModel globalSetting)
		{
			if (globalSetting == null)
			{
				return;
			}

			var settingConfiguration = globalSetting.GetConfiguration();
			if (!_useResamplerCustomSettings)
			{
				for (int i = 0; i < _resamplerSettings.Count; i++)
				{
					var resamplerSetting = _resamplerSettings[i];
					if (resamplerSetting.Id != globalSetting.Id)
					{
						continue;
					}

					// If no info is found for the Id, the entry is left as it was.
					var info = IxvozoV7InfoController.Instance.GetSettingInfo(resamplerSetting.Id);
					if (info != null)
					{
						var descriptor = info.GetDescriptor();
						_resamplerSettings[i] = SettingViewModelProvider.GenerateSettingViewModel(descriptor, settingConfiguration, _wasChanged);
					}
				}
				RaisePropertyChanged(() => ResamplerSettings);
			}

			if (!_useDetectorCustomSettings)
			{
				for (int i = 0; i < _detectorSettings.Count; i++)
				{
					var detectorSetting = _detectorSettings[i];
					if (detectorSetting.Id != globalSetting.Id)
					{
						continue;
					}

					var info = IxvozoV7InfoController.Instance.GetSettingInfo(detectorSetting.Id);
					if (info != null)
					{
						var descriptor = info.GetDescriptor();
						_detectorSettings[i] = SettingViewModelProvider.GenerateSettingViewModel(descriptor, settingConfiguration, _wasChanged);
					}
				}
				RaisePropertyChanged(() => DetectorSettings);
			}
		}

		/// <summary>
		/// The null checks cover calls made during construction, before both lists are assigned.
		/// Globals are indexed by Id, where a repeated Id keeps the last entry. For example,
		/// globals {A, B} and resampler {A, C} leave C alone and rebuild A from global A's
		/// configuration. Rebuilt entries get the shared wasChanged callback.
		/// </summary>
		private void ApplyAllResamplerGlobalSettings()
		{
			if (_useResamplerCustomSettings ||
				_resamplerSettings == null || _globalSettings == null)
			{
				return;
			}

			var globalSettings = new Dictionary<string, SettingViewModel>(_globalSettings.Count);
			foreach (var setting in _globalSettings)
			{
				globalSettings[setting.Id] = setting;
			}

			for (int i = 0; i < _resamplerSettings.Count; i++)
			{
				var resamplerSetting = _resamplerSettings[i];
				if (globalSettings.ContainsKey(resamplerSetting.Id))
				{
					var settingConfiguration = globalSettings[resamplerSetting.Id].GetConfiguration();
					var info = IxvozoV7InfoController.Instance.GetSettingInfo(resamplerSetting.Id);
					if (info != null)
					{
						var descriptor = info.GetDescriptor();
						_resamplerSettings[i] = SettingViewModelProvider.GenerateSettingViewModel(descriptor, settingConfiguration, _wasChanged);
					}
				}
			}
			RaisePropertyChanged(() => ResamplerSettings);
		}

		/// <summary>
		/// Detector counterpart of ApplyAllResamplerGlobalSettings, with the same guards, lookup
		/// and replacement by index.
		/// </summary>
		private void ApplyAllDetectorGlobalSettings()
		{
			if (_useDetectorCustomSettings ||
				_detectorSettings == null || _globalSettings == null)
			{
				return;
			}

			var globalSettings = new Dictionary<string, SettingViewModel>(_globalSettings.Count);
			foreach (var setting in _globalSettings)
			{
				globalSettings[setting.Id] = setting;
			}

			for (int i = 0; i < _detectorSettings.Count; i++)
			{
				var detectorSetting = _detectorSettings[i];
				if (globalSettings.ContainsKey(detectorSetting.Id))
				{
					var settingConfiguration = globalSettings[detectorSetting.Id].GetConfiguration();
					var info = IxvozoV7InfoController.Instance.GetSettingInfo(detectorSetting.Id);
					if (info != null)
					{
						var descriptor = info.GetDescriptor();
						_detectorSettings[i] = SettingViewModelProvider.GenerateSettingViewModel(descriptor, settingConfiguration, _wasChanged);
					}
				}
			}
			RaisePropertyChanged(() => DetectorSettings);
		}

		#endregion
	}
}
