using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
	/// <summary>
	/// Represents stage configuration view model.
	/// </summary>
	internal class StageConfigurationViewModel : CommonStageConfigurationViewModel
	{
		private readonly StageDescriptor _descriptor;
		private readonly Dictionary<string, SettingViewModel> _defaultSettings;
		private ObservableCollection<SettingViewModel> _settings;
		private bool _useCustomSettings;

		/// <summary>
		/// Built like AlgorithmConfigurationViewModel: the stage is named and described by its
		/// descriptor, and defaultSettings (by Id) are what the reset command restores.
		/// </summary>
		public StageConfigurationViewModel(int index, StageDescriptor descriptor, bool isEnabled, bool canBeDisabled,
			bool useCustomSettings, IReadOnlyList<SettingViewModel> settings, IReadOnlyList<SettingViewModel> defaultSettings,
			Action wasChanged)
			: base(descriptor.Name, descriptor.Description, index, canBeDisabled, isEnabled, wasChanged)
		{
			_descriptor = descriptor;
			// The command must exist before UseCustomSettings is set, because its setter refreshes
			// the command's enabled state.
			SetDefaultSettingsCommand = new DelegateCommand(SetDefaultSettingsExecute, CanSetDefaultSettingsExecute);

			_defaultSettings = new Dictionary<string, SettingViewModel>(defaultSettings.Count);
			foreach (var st in defaultSettings)
			{
				_defaultSettings[st.Id] = st;
			}

			Settings = new ObservableCollection<SettingViewModel>(settings);
			UseCustomSettings = useCustomSettings;
		}

		/// <summary>
		/// Gets the set default settings command.
		/// </summary>
		/// <value>
		/// The set default settings command.
		/// </value>
		public DelegateCommand SetDefaultSettingsCommand { get; private set; }

		/// <summary>
		/// Gets the type identifier.
		/// </summary>
		/// <value>
		/// The type identifier.
		/// </value>
		public string TypeId => _descriptor.TypeId;

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		public int Version => _descriptor.Version;

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <value>
		/// The settings.
		/// </value>
		public ObservableCollection<SettingViewModel> Settings
		{
			get { return _settings; }
			private set
			{
				_settings = value;
				RaisePropertyChanged(nameof(Settings));
			}
		}

		/// <summary>
		/// Gets the configuration.
		/// </summary>
		/// <returns></returns>
		public StageConfiguration GetConfiguration()
		{
			Dictionary<string, SettingConfiguration> settings;

			if (UseCustomSettings)
			{
				settings = new Dictionary<string, SettingConfiguration>(Settings.Count);

				foreach (var viewModel in Settings)
				{
					// Assigning by indexer means a repeated Id keeps the last setting's
					// configuration instead of throwing.
					settings[viewModel.Id] = viewModel.GetConfiguration();
				}
			}
			else
			{
				settings = new Dictionary<string, SettingConfiguration>(0);
			}

			// Custom settings are sent only when UseCustomSettings is on; otherwise the
			// configuration carries an empty settings dictionary and the flag set to false.
			return new StageConfiguration(TypeId, Version, IsEnabled, UseCustomSettings, settings);
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use custom settings].
		/// </summary>
		/// <value>
		///   <c>true</c> if [use custom settings]; otherwise, <c>false</c>.
		/// </value>
		public bool UseCustomSettings
		{
			get { return _useCustomSettings; }
			set
			{
				_useCustomSettings = value;
				RaisePropertyChanged(nameof(UseCustomSettings));
				// The reset command is available only while custom settings are on, so its enabled
				// state must be refreshed whenever this flag changes.
				SetDefaultSettingsCommand.RaiseCanExecuteChanged();
				// Switching custom settings on or off counts as a change to the stage
				// configuration.
				WasChanged();
			}
		}

		/// <summary>
		/// Sets the default settings execute.
		/// </summary>
		private void SetDefaultSettingsExecute()
		{
			var settings = new List<SettingViewModel>(_settings.Count);

			foreach (var viewModel in _settings)
			{
				if (_defaultSettings.ContainsKey(viewModel.Id))
				{
					// A copy is used so that later edits never alter the stored defaults, and a
					// second reset still restores the original values.
					var defaultValue = _defaultSettings[viewModel.Id].Copy();

					settings.Add(defaultValue);
				}
				else
				{
					// Settings without a stored default keep their current instance and value.
					settings.Add(viewModel);
				}
			}

			// A new collection replaces the old one so bound views pick up the reset through the
			// Settings change notification.
			Settings = new ObservableCollection<SettingViewModel>(settings);
		}

		/// <summary>
		/// Determines whether this instance [can set default settings execute].
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can set default settings execute]; otherwise, <c>false</c>.
		/// </returns>
		private bool CanSetDefaultSettingsExecute()
		{
			return UseCustomSettings;
		}
	}
}
