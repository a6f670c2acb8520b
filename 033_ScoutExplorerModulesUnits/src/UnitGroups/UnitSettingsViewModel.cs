/*
 * Gathers every settings tab for one unit into a single view model. The tabs are unit information,
 * logic rules, terminal-dependent tabs (terminal information, sensors, filtration, fuel rates) and
 * plugin-supplied custom data views. Each child's PropertyChanged is routed into
 * ViewModelPropertyChanged, which turns "IsUnitChanged", "IsSettingsChanged" and "IsValid"
 * notifications into this object's IsUnitChanged, IsChanged and combined IsValid. Sensor-type
 * children also re-raise TerminalProfile on settings changes, and logic rule changes rebuild
 * UnitProfile. Custom data views are fetched asynchronously, rendered on the UI thread and stored
 * in a locked dictionary, from which GetCustomData later collects the edited data.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Scout.Explorer.Modules.Units.UnitInformation;
using Scout.Explorer.Modules.Units.UnitInformation.Icons;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.View;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.UnitProfiles;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.Units;
using Scout.Platform.Domain.Units.UnitProfiles.Data;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Explorer.Modules.Units.Filtration;
using Scout.Explorer.Modules.Units.FuelSpentRates;
using Scout.Explorer.Modules.Units.LogicRules;
using Scout.Explorer.Modules.Units.Sensors.Analog;
using Scout.Explorer.Modules.Units.Sensors.Digital;
using Scout.Explorer.Modules.Units.Sensors.Discrete;
using Scout.Explorer.Modules.Units.Sensors.Logical;
using Scout.Explorer.Modules.Units.TerminalInformation;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
	public class UnitSettingsViewModel : ViewModelBase
	{
		public UnitViewModel Unit { get; set; }

	    public TerminalProfileDto TerminalProfile { get; private set; }

	    /// <summary>
	    /// Computed from TerminalProfile, so it only changes when that property is replaced; no
	    /// change notification for this property itself is raised in this class.
	    /// </summary>
	    public bool IsTerminalTabVisible => TerminalProfile != null;

	    /// <summary>
	    /// Replaced with a new object each time the logic rules report IsSettingsChanged, so code
	    /// holding an earlier reference will not see later edits.
	    /// </summary>
	    public UnitProfileClientBusinessObject UnitProfile { get; private set; }

		public UnitInformationViewModel UnitInformation { get; set; }

		public AnalogSensorsViewModel AnalogSensors { get; set; }

		public DiscreteSensorsViewModel DiscreteSensors { get; set; }

		public DigitalSensorsViewModel DigitalSensors { get; set; }

	    public LogicalSensorsViewModel LogicalSensors { get; set; }

        public FiltrationViewModel Filtration { get; set; }

	    public FuelSpentRatesViewModel FuelSpentRates { get; set; }

        public LogicRulesViewModel LogicRules { get; set; }

        public TerminalInformationViewModel TerminalInformation { get; set; }

		public bool CanEdit { get; set; }

		public DelegateCommand ValidateLogicRulesCommand { get; set; }

		private bool _isUnitChanged;


		/// <summary>
		/// The setter raises a notification only when the value differs; within this class it is
		/// only ever set to true, from ViewModelPropertyChanged.
		/// </summary>
		public bool IsUnitChanged
		{
			get { return _isUnitChanged; }
			set
			{
				if (_isUnitChanged != value) {
					_isUnitChanged = value;
					RaisePropertyChanged(() => IsUnitChanged);
				}
			}
		}

        /// <summary>
        /// The seven terminal-dependent tabs are created only when terminalProfile is not null and
        /// otherwise stay null for the object's lifetime, which is why every later use of them is
        /// null-checked. UnitInformation and LogicRules are always created.
        /// </summary>
        public UnitSettingsViewModel(OlsonTimeZoneViewModel[] availableTimeZones, UnitViewModel unit, TerminalProfileDto terminalProfile, UnitProfileClientBusinessObject unitProfile, ObservableCollection<UnitIconSetViewModel> unitIconSets, ObservableCollection<IconViewModel> unitIcons, UnitTypeDto[] unitTypes, Action<int[]> onMassProfileApplyCallback)
		{
			CanEdit = true;
			Unit = unit;
		    TerminalProfile = terminalProfile;
		    UnitProfile = unitProfile;

			// Unit information
			UnitInformation = new UnitInformationViewModel(availableTimeZones, unit, unitTypes, unitIconSets, unitIcons);
			UnitInformation.PropertyChanged += ViewModelPropertyChanged;

			if (TerminalProfile != null) {
			    // Terminal Information
			    TerminalInformation = new TerminalInformationViewModel(Unit, TerminalProfile, onMassProfileApplyCallback);
			    TerminalInformation.PropertyChanged += ViewModelPropertyChanged;
			    // A profile loaded through the terminal tab is pushed to the sibling tabs and the
			    // logic rules by TerminalInformationTerminalProfileLoaded.
			    TerminalInformation.TerminalProfileLoaded += TerminalInformationTerminalProfileLoaded;

				// Analog sensors
				AnalogSensors = new AnalogSensorsViewModel(unit, terminalProfile);
				AnalogSensors.PropertyChanged += ViewModelPropertyChanged;
				// A second handler re-raises TerminalProfile when this tab's settings change, so
				// listeners know the profile's content was edited in place.
				AnalogSensors.PropertyChanged += SensorSettingsViewModelPropertyChanged;

				// Discrete sensors
				DiscreteSensors = new DiscreteSensorsViewModel(unit, terminalProfile);
				DiscreteSensors.PropertyChanged += ViewModelPropertyChanged;
				DiscreteSensors.PropertyChanged += DiscreteSensorSettingsViewModelPropertyChanged;

				// Digital sensors
				DigitalSensors = new DigitalSensorsViewModel(unit, terminalProfile);
				DigitalSensors.PropertyChanged += ViewModelPropertyChanged;
				DigitalSensors.PropertyChanged += DigitalSensorSettingsViewModelPropertyChanged;

                // Logical sensors
			    LogicalSensors = new LogicalSensorsViewModel(unit, terminalProfile);
			    LogicalSensors.PropertyChanged += ViewModelPropertyChanged;
			    LogicalSensors.PropertyChanged += LogicalSensorsViewModelPropertyChanged;

                // Filtration profile
			    Filtration = new FiltrationViewModel(unit, terminalProfile, onMassProfileApplyCallback);
			    Filtration.PropertyChanged += ViewModelPropertyChanged;
                Filtration.PropertyChanged += FiltrationViewModelPropertyChanged;

				// Fuel spent rates
				FuelSpentRates = new FuelSpentRatesViewModel(unit, terminalProfile);
				FuelSpentRates.PropertyChanged += ViewModelPropertyChanged;
			    FuelSpentRates.PropertyChanged += FuelSpentRatesViewModelPropertyChanged;
			}
		    // Confirmation inputs stay editable when there is no underlying unit object, or when
		    // the unit's role is at or below PositionRole.Owner in the enum's order.
		    var canEditConfirmationInputs =
		        Unit.Unit == null || Unit.Unit.Role <= Scout.Plugins.Core.Scopes.PositionRole.Owner;

		    // This serializer instance is captured by the logic-rules handler below and reused on
		    // every rebuild of UnitProfile.
		    var unitProfileDataSerializer = new UnitProfileDataSerializer();
		    var sensorsSettings = TerminalProfile?.SensorsSettings;
            if (UnitProfile != null)
            {
                // The profile data carries the logic rule format version; if it deserializes to
                // null, the rules start empty and the stored LogicRuleProfile is not used.
                var unitProfileData = unitProfileDataSerializer.DeserializeData(UnitProfile.Data);
                LogicRules = unitProfileData == null
                    ? new LogicRulesViewModel(sensorsSettings, canEditConfirmationInputs)
                    : new LogicRulesViewModel(UnitProfile.LogicRuleProfile, unitProfileData.LogicRuleProfileFormatVersion, sensorsSettings, canEditConfirmationInputs);
            }
            else
            {
                LogicRules = new LogicRulesViewModel(sensorsSettings, canEditConfirmationInputs);
            }
		    ValidateLogicRulesCommand = new DelegateCommand(ValidateLogicRules);

            // Logic Rules 
		    LogicRules.PropertyChanged += ViewModelPropertyChanged;
		    // Registered after ViewModelPropertyChanged, so IsChanged is already set when this
		    // runs. Example: an edit makes Serialize return the rules text and version N;
		    // UnitProfileData(N) is serialized and combined with Unit.UnitId into a fresh
		    // UnitProfile, then observers are notified.
		    LogicRules.PropertyChanged += (s, e) =>
		    {
		        if (e?.PropertyName == "IsSettingsChanged")
		        {
		            string serializedLogicRules;
		            int logicRuleProfileVersion;
                    serializedLogicRules = this.LogicRules.Serialize(out logicRuleProfileVersion);
		            var upUnitProfileData = new UnitProfileData(logicRuleProfileVersion);
		            var upSerializedUnitProfileData = unitProfileDataSerializer.SerializeData(upUnitProfileData);
                    
		            UnitProfile = new UnitProfileClientBusinessObject(Unit.UnitId, serializedLogicRules, upSerializedUnitProfileData);
                    RaisePropertyChanged(() => UnitProfile);
		        }
		    };
        }

	    /// <summary>
	    /// A null args clears the profile to null in this view model and in every existing tab.
	    /// </summary>
	    private void TerminalInformationTerminalProfileLoaded(object sender, TerminalProfileChangedDelegateArgs args)
	    {
            SetTerminalProfileSilently(args?.TerminalProfile);
            RaisePropertyChanged(() => TerminalProfile);
        }

	    /// <summary>
	    /// Assigns the profile without raising TerminalProfile, leaving notification to the caller.
	    /// Tabs that were not created at construction are not created here, so a profile arriving
	    /// later only reaches tabs that already exist.
	    /// </summary>
	    public void SetTerminalProfileSilently(TerminalProfileDto terminalProfileDto)
	    {
	        TerminalProfile = terminalProfileDto;
	        if (AnalogSensors != null) {
	            AnalogSensors.TerminalProfile = terminalProfileDto;
	        }
	        if (DiscreteSensors != null) {
	            DiscreteSensors.TerminalProfile = terminalProfileDto;
	        }
	        if (DigitalSensors != null) {
	            DigitalSensors.TerminalProfile = terminalProfileDto;
	        }
            if (LogicalSensors != null) {
                LogicalSensors.TerminalProfile = terminalProfileDto;
            }
	        if (Filtration != null) {
	            Filtration.TerminalProfile = terminalProfileDto;
	        }
	        if (FuelSpentRates != null) {
	            FuelSpentRates.TerminalProfile = terminalProfileDto;
	        }

	        // Reads the just-assigned property, so a null profile passes null sensor settings to
	        // the logic rules.
	        LogicRules.UpdateSensors(TerminalProfile?.SensorsSettings);
	    }

        /// <summary>
        /// Delegates to the logic rules view model.
        /// </summary>
        internal void ApplyUnitProfilesUpsertion()
	    {
	        LogicRules.ApplyLogicRulesUpsertion();
	    }

		/// <summary>
		/// Shared handler for every child tab and for custom data view models. The change flags are
		/// sticky, because this only sets them to true. IsValid is recomputed over the unit, the
		/// unit information and logic rules, plus each terminal tab that exists, with absent tabs
		/// counting as valid; custom data view models can trigger the recomputation but are not
		/// part of the conjunction.
		/// </summary>
		public void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e == null) {
				return;
			}

			if (e.PropertyName == "IsUnitChanged")
			{
				IsUnitChanged = true;
			}

			if (e.PropertyName == "IsSettingsChanged") {
				IsChanged = true;
			}

			if (e.PropertyName == "IsValid")
			{
				IsValid = Unit.IsValid
				          && UnitInformation.IsValid
				          && LogicRules.IsValid
				          && (AnalogSensors?.IsValid ?? true)
				          && (DiscreteSensors?.IsValid ?? true)
				          && (DigitalSensors?.IsValid ?? true)
                          && (LogicalSensors?.IsValid ?? true)
                          && (Filtration?.IsValid ?? true)
				          && (FuelSpentRates?.IsValid ?? true)
						  && (TerminalInformation?.IsValid ?? true);
			}
		}

	    /// <summary>
	    /// Exceptions thrown by the consumer's callback are logged instead of propagating out of
	    /// the background continuation; a null callback is ignored.
	    /// </summary>
	    private static void DoFrameworkElementCallback(Action<FrameworkElement> callback, FrameworkElement frameworkElement)
	    {
	        if (callback != null) {
                try {
                    callback(frameworkElement);
                } catch (Exception ex) {
                    Debug.WriteLine($"DoFrameworkElementCallback[{frameworkElement}), exception: {ex}");
                }
            }
	    }

	    /// <summary>
	    /// The editor is used when the unit can be edited and one exists, otherwise the viewer; if
	    /// neither provider is found, the callback is never called.
	    /// </summary>
	    public void GetCustomSettingsView(Guid customType, Action<FrameworkElement> callback)
	    {
	        // Read-only mode follows Unit.CanEdit; in read-only mode no editor is looked up at
	        // all.
	        var container = new CustomDataViewsContainer(customType, !Unit.CanEdit);
	        if (container.Editor == null && container.Viewer == null)
	        {
	            return;
	        }

            // The editor is preferred; its type is used here only through the show-provider
            // interface to read the custom data type and default data.
            var customDataView = container.Editor != null ? (IShowCustomDataViewProvider) container.Editor : (IShowCustomDataViewProvider)container.Viewer;
            
	        var request = new CustomDataRequest
	        {
	            CustomDataType = customDataView.GetCustomDataType(),
	            DomainObjectType = CoreDomainObject.Unit,
	            DomainObjectId = Unit.UnitId
	        };

	        CustomDataModel.Instance.GetCustomData(request).ContinueWith(task =>
	        {
	            // A null response still invokes the callback, with a null element, so the caller
	            // is told no view is available.
	            var response = task?.Result;
	            if (response == null)
	            {
	                DoFrameworkElementCallback(callback, null);
	                return;
	            }

	            // NotFound means the unit has no stored data of this type yet, so a response
	            // holding the provider's default data is built to let the view render as if data
	            // existed.
	            if (response.ErrorCode != null && response.ErrorCode.Value == CustomDataErrorCode.NotFound)
	            {
	                response = new CustomDataResponse
	                {
	                    CustomData = new CustomData
	                    {
	                        CustomDataType = customDataView.GetCustomDataType(),
	                        DomainObjectId = this.Unit.UnitId,
	                        DomainObjectType = CoreDomainObject.Unit,
	                        Data = customDataView.GetDefaultCustomData()
	                    }
	                };
	            }
	            
                // Rendering is posted to the UI thread because providers build views there;
                // registration and the callback then run on a pool task.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    container.Render(response);
                    Task.Factory.StartNew(() =>
                    {
                        FrameworkElement frameworkElement;
                        lock (_customDataLocker)
                        {
                            CustomDataViewsContainer existingContainer;
                            // Requesting the same custom type again replaces its container; the
                            // old view model is detached first so a discarded view can no longer
                            // set the change or validity flags.
                            if (_customData.TryGetValue(customType, out existingContainer))
                            {
                                if (existingContainer?.ViewInfo?.ViewModel != null)
                                {
                                    existingContainer.ViewInfo.ViewModel.PropertyChanged -= this.ViewModelPropertyChanged;
                                }
                            }
                            // The container is stored even if rendering failed and ViewInfo is
                            // null; GetCustomData skips such entries.
                            _customData[customType] = container;
                        }

                        var viewInfo = container.ViewInfo;
                        var viewModelBase = viewInfo?.ViewModel;
                        if (viewModelBase != null)
                        {
                            // Subscribing the new view model lets its IsSettingsChanged and
                            // IsValid notifications reach the same flags as the built-in tabs.
                            viewModelBase.PropertyChanged += this.ViewModelPropertyChanged;
                        }
                        frameworkElement = viewInfo?.View;
                        DoFrameworkElementCallback(callback, frameworkElement);
                    });
                });
	        });
	    }

	    /// <summary>
	    /// Show-provider titles are collected first; when the unit is editable, edit-provider
	    /// titles are added afterwards and overwrite entries with the same custom data type. A
	    /// missing controller yields an empty dictionary, and a provider that throws is logged and
	    /// skipped.
	    /// </summary>
	    public Dictionary<Guid, string> GetCustomViewHeaders()
	    {
	        var isReadOnly = !Unit.CanEdit;

	        var viewProviders = CustomDataViewController.Instance?.GetShowViewProvidersByDomainObjectType(CoreDomainObject.Unit);
            var viewHeaders = new Dictionary<Guid, string>();
	        foreach (var viewProvider in viewProviders ?? new IShowCustomDataViewProvider[0])
	        {
	            if (viewProvider == null)
	                continue;

	            try
	            {
	                var customDataType = viewProvider.GetCustomDataType();
	                viewHeaders[customDataType] = viewProvider.GetTitle();
	            }
	            catch (Exception ex)
	            {
	                Debug.WriteLine($"GetCustomViewHeaders failed for viewProvider [{viewProvider}], exception: {ex}");
	            }
	        }

	        if (!isReadOnly)
	        {
	            var editProviders = CustomDataViewController.Instance?.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Unit);
                foreach (var viewProvider in editProviders ?? new IEditCustomDataViewProvider[0])
	            {
	                if (viewProvider == null)
	                    continue;

	                try
	                {
	                    var customDataType = viewProvider.GetCustomDataType();
	                    viewHeaders[customDataType] = viewProvider.GetTitle();
	                }
	                catch (Exception ex)
	                {
	                    Debug.WriteLine($"GetCustomViewHeaders failed for viewProvider [{viewProvider}], exception: {ex}");
	                }
	            }
	        }

	        return viewHeaders;
	    }

	    /// <summary>
	    /// Collects data only from containers that rendered a view model and hold an editor, so
	    /// viewer-only containers contribute nothing. Null results are skipped and a throwing
	    /// provider is logged while the rest continue. Each item is keyed by the dictionary's
	    /// custom type and tagged with this unit's id.
	    /// </summary>
	    public CustomData[] GetCustomData()
	    {
	        var result = new List<CustomData>();

	        lock (_customDataLocker)
	        {
	            foreach (var customData in _customData)
	            {
	                var viewProvider = customData.Value;
	                var viewModel = viewProvider?.ViewInfo?.ViewModel;
	                if (viewModel == null)
	                    continue;

	                var dataProvider = viewProvider.Editor;
	                if (dataProvider == null)
	                    continue;

	                try
	                {
	                    var data = dataProvider.GetCustomData(viewModel);
	                    if (data == null)
	                        continue;

	                    result.Add(new CustomData
	                    {
	                        DomainObjectType = CoreDomainObject.Unit,
	                        DomainObjectId = Unit.UnitId,
	                        CustomDataType = customData.Key,
	                        Data = data
	                    });
	                }
	                catch (Exception ex)
	                {
	                    Debug.WriteLine($"GetCustomData failed for container [{viewProvider}], exception: {ex}");
	                }
	            }

	        }

	        return result.ToArray();
	    }

	    /// <summary>
	    /// Same re-raise pattern as the five handlers below: any settings change in a
	    /// terminal-dependent tab is reported as a change of TerminalProfile.
	    /// </summary>
	    private void SensorSettingsViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
		{
			if (e?.PropertyName == "IsSettingsChanged")
			{
				RaisePropertyChanged(() => TerminalProfile);
			}
		}

	    private void DiscreteSensorSettingsViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
	    {
	        if (e?.PropertyName == "IsSettingsChanged")
	        {
	            RaisePropertyChanged(() => TerminalProfile);
	        }
	    }

	    private void DigitalSensorSettingsViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
	    {
	        if (e?.PropertyName == "IsSettingsChanged")
	        {
	            RaisePropertyChanged(() => TerminalProfile);
	        }
	    }

	    private void LogicalSensorsViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
	    {
	        if (e?.PropertyName == "IsSettingsChanged")
	        {
	            RaisePropertyChanged(() => TerminalProfile);
	        }
	    }

        private void FiltrationViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == "IsSettingsChanged")
            {
                RaisePropertyChanged(() => TerminalProfile);
            }
        }

	    private void FuelSpentRatesViewModelPropertyChanged(object s, PropertyChangedEventArgs e)
	    {
	        if (e?.PropertyName == "IsSettingsChanged")
	        {
	            RaisePropertyChanged(() => TerminalProfile);
	        }
	    }

        /// <summary>
        /// Target of ValidateLogicRulesCommand; does nothing if LogicRules is null.
        /// </summary>
        private void ValidateLogicRules()
        {
            LogicRules?.Validate();
        }

	    /// <summary>
	    /// Holds at most one provider, because the viewer is looked up only when no editor was
	    /// found. It also keeps the single view built for one custom data type.
	    /// </summary>
	    private sealed class CustomDataViewsContainer
	    {
	        private readonly IEditCustomDataViewProvider _editor;
	        private readonly IShowCustomDataViewProvider _viewer;

	        public CustomDataViewsContainer(Guid customType, bool isReadOnly)
	        {
	            if (!isReadOnly)
	            {
	                var editViewProvider = CustomDataViewController.Instance?.GetEditViewProviderByCustomDataId(customType);
	                _editor = editViewProvider;
	            }

	            // Also covers edit mode where the controller has no editor for this type, in which
	            // case the read-only viewer is used instead.
	            if (_editor == null)
	            {
	                var showViewProvider = CustomDataViewController.Instance?.GetShowViewProviderByCustomDataId(customType);
	                _viewer = showViewProvider;
	            }
	        }

	        /// <summary>
	        /// Renders once only: after ViewInfo is set, later calls return immediately. If a
	        /// provider throws, ViewInfo stays null, so a later call would try again. Viewer
	        /// exceptions are swallowed without logging, while editor exceptions are logged.
	        /// </summary>
	        public void Render(CustomDataResponse customDataResponse)
	        {
	            if (ViewInfo != null)
	                return;

	            var editProvider = Editor;
	            if (editProvider == null)
	            {
	                var showProvider = Viewer;
	                if (showProvider != null)
	                {
	                    try
	                    {
	                        ViewInfo = showProvider.GetViewToShow(customDataResponse);
	                    }
	                    catch
	                    {
	                    }
	                }

	                return;
	            }

	            try
	            {
	                ViewInfo = editProvider.GetViewToEdit(customDataResponse);
	            }
	            catch (Exception ex)
	            {
	                // customDataResponse.CustomData may be absent here, so it is read conditionally.
	                Debug.WriteLine($"Render failed for editProvider [{editProvider}] and data [{customDataResponse?.CustomData?.Data}], exception: {ex}");
	            }
	        }

	        public IEditCustomDataViewProvider Editor => _editor;
	        public IShowCustomDataViewProvider Viewer => _viewer;
	        public ViewInfo ViewInfo { get; private set; }
	    }

        /// <summary>
        /// Keyed by custom data type and guarded by _customDataLocker, because it is written from
        /// pool tasks in GetCustomSettingsView and read by GetCustomData.
        /// </summary>
        private readonly Dictionary<Guid, CustomDataViewsContainer> _customData = new Dictionary<Guid, CustomDataViewsContainer>();
	    private readonly object _customDataLocker = new object();
	}
}
