/*
 * View model for the speed-violation trigger parameters: a minimum event duration, one optional
 * safe-driving profile and a set of speed profiles. Until Init's asynchronous load completes, the
 * getters return the ids passed to the constructor, so an untouched page saves exactly what it was
 * opened with. Init fetches the current safe-driving context and builds both option lists, with a
 * leading "no profile" entry of id 0. It restores the initial selections, subscribes to each speed
 * profile's IsSelected changes, then sets _isInited and validates. The page is valid only if a
 * real safe-driving profile or at least one speed profile is chosen, and the duration lies between
 * 0 seconds and 99 hours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.SafeDriving;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed
{
	public class CoreNotificationSpeedDefiancesSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
	{
		public TimeSpan? MinEventDuration
		{
			get { return _minEventDuration; }
			// Validation runs before PropertyChanged is raised.
			set
			{
				_minEventDuration = value;
				Validate();
				RaisePropertyChanged("MinEventDuration");
			}
		}

		public TimeSpan? MinEventDurationMin
		{
			// A zero lower bound, so a duration of zero passes validation.
			get { return TimeSpan.FromSeconds(0); }
		}

		public TimeSpan? MinEventDurationMax
		{
			get { return TimeSpan.FromHours(99); }
		}

		public ObservableCollection<CoreNotificationSafeDrivingProfileViewModel> SafeDrivingProfiles
		{
			get { return _safeDrivingProfiles; }
			set
			{
				_safeDrivingProfiles = value;
				RaisePropertyChanged("SafeDrivingProfiles");
			}
		}

		public CoreNotificationSafeDrivingProfileViewModel SelectedSafeDrivingProfile
		{
			get { return _selectedSafeDrivingProfile; }
			set
			{
				_selectedSafeDrivingProfile = value;
				Validate();
				RaisePropertyChanged("SelectedSafeDrivingProfile");
			}
		}

		public ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel> SpeedProfiles
		{
			get { return _speedProfiles; }
			set
			{
				_speedProfiles = value;
				RaisePropertyChanged("SpeedProfiles");
			}
		}

		/// <summary>
		/// MinEventDuration is assigned first, which runs Validate while _isInited is false and the
		/// initial ids are not yet stored. GetSpeedProfiles then returns null and no safe-driving
		/// profile is selected, so the page starts invalid with the no-profiles text. Both lists
		/// start empty until Init fills them.
		/// </summary>
		public CoreNotificationSpeedDefiancesSettingsViewModel(TimeSpan? minEventDuration, int? safeDrivingProfileId, IReadOnlyCollection<int> speedProfileIds)
		{
			MinEventDuration = minEventDuration;

			_initialSafeDrivingProfileId = safeDrivingProfileId;
			_initialSpeedProfileIds = speedProfileIds;

			SafeDrivingProfiles = new ObservableCollection<CoreNotificationSafeDrivingProfileViewModel>();
			SpeedProfiles = new ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel>();
		}

		/// <summary>
		/// Before Init completes, the constructor's id is returned untouched. Afterwards both no
		/// selection and the placeholder entry with id 0 map to null.
		/// </summary>
		public int? GetSafeDrivingProfileId()
		{
			if (!_isInited)
				return _initialSafeDrivingProfileId;

			CoreNotificationSafeDrivingProfileViewModel selectedProfile = SelectedSafeDrivingProfile;
			if (selectedProfile == null)
				return null;

			if (selectedProfile.Id == 0)
				return null;

			return selectedProfile.Id;
		}

		/// <summary>
		/// Before Init completes, the constructor's collection is returned as is, possibly null.
		/// Afterwards the ids of selected entries are collected in list order, skipping null
		/// entries. If none are selected, the result is an empty list.
		/// </summary>
		public IReadOnlyCollection<int> GetSpeedProfiles()
		{
			if (!_isInited)
				return _initialSpeedProfileIds;

			ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel> profiles = SpeedProfiles ?? new ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel>();
			List<int> result = new List<int>(profiles.Count);
			foreach (CoreNotificationSafeDrivingSpeedProfileViewModel it in profiles)
				if (it != null && it.IsSelected)
					result.Add(it.Id);
			return new ReadOnlyList<int>(result);
		}

		/// <summary>
		/// Only MinEventDuration is checked. On an error this getter also writes the text into
		/// ValidationText.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				if (columnName == "MinEventDuration")
					if (!MinEventDuration.HasValue || MinEventDuration < MinEventDurationMin || MinEventDuration > MinEventDurationMax)
						return ValidationText = Resources.CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange;

				return string.Empty;
			}
		}

		/// <summary>
		/// The profile check comes first, so its message wins when both checks fail. Example: the
		/// placeholder with no speed profiles gives the no-profiles text even with a bad duration.
		/// Safe-driving profile 3 with no speed profiles and a 2-minute duration is valid.
		/// </summary>
		public void Validate()
		{
			IReadOnlyCollection<int> selectedSpeedProfileIds = GetSpeedProfiles();
			if (SelectedSafeDrivingProfile == null || SelectedSafeDrivingProfile.Id == 0)
			{
				if (selectedSpeedProfileIds == null || selectedSpeedProfileIds.Count == 0)
				{
					IsValid = false;
					ValidationText = Resources.Trigger_SpeedDefiances_Params_Validation_NoSelectedProfiles;
					return;
				}
			}

			if (!MinEventDuration.HasValue || MinEventDuration < MinEventDurationMin || MinEventDuration > MinEventDurationMax)
			{
				IsValid = false;
				ValidationText = Resources.CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange;
				return;
			}

			IsValid = true;
			ValidationText = string.Empty;
		}

		#region Init()
		public void Init()
		{
			// If the controller, provider or task is null, nothing is loaded and _isInited stays
			// false, so the getters keep returning the initial ids.
			ISafeDrivingProvider provider = SafeDrivingController.Instance?.GetProvider();
			Task<SafeDrivingContext> contextTask = provider?.GetCurrentContext();
			if (contextTask == null)
				return;

			IsBusy = true;
			contextTask.ContinueWithUi(
				(context) =>
				{
					// IsBusy is cleared first so that a null context or missing lists still end
					// the busy state.
					IsBusy = false;

					if (context == null)
						return;

					IReadOnlyList<SafeDrivingProfile> safeDrivingProfiles = context.SafeDrivingProfiles;
					IReadOnlyList<SafeDrivingSpeedProfile> speedProfiles = context.SpeedProfiles;
					if (safeDrivingProfiles == null || speedProfiles == null)
						return;

					// Capacity is one larger for the placeholder. The placeholder stays selected
					// when the initial id is null or matches no profile.
					List<CoreNotificationSafeDrivingProfileViewModel> dataSource = new List<CoreNotificationSafeDrivingProfileViewModel>(safeDrivingProfiles.Count + 1)
					{
						new CoreNotificationSafeDrivingProfileViewModel(0, Resources.Trigger_SpeedDefiances_Params_NoUseSafeDrivingProfileText, string.Empty)
					};
					CoreNotificationSafeDrivingProfileViewModel selectedProfile = dataSource[0];
					foreach (SafeDrivingProfile profile in safeDrivingProfiles)
					{
						if (profile != null)
						{
							string description = CreateProfileDescription(profile.DefaultAllowedSpeedKmh, profile.DefaultCriticalSpeedKmh);
							CoreNotificationSafeDrivingProfileViewModel vm = new CoreNotificationSafeDrivingProfileViewModel(profile.ProfileId, profile.Name, description);
							// A null initial id never equals a profile id, so it selects nothing
							// here.
							if (profile.ProfileId == _initialSafeDrivingProfileId)
								selectedProfile = vm;

							dataSource.Add(vm);
						}
					}

					SafeDrivingProfiles = new ObservableCollection<CoreNotificationSafeDrivingProfileViewModel>(dataSource);
					// This setter runs Validate while _isInited is still false, so that check uses
					// the initial speed profile ids. The final check comes after the flag is set.
					SelectedSafeDrivingProfile = selectedProfile;

					List<CoreNotificationSafeDrivingSpeedProfileViewModel> speedProfileViewModels = new List<CoreNotificationSafeDrivingSpeedProfileViewModel>(speedProfiles.Count);
					// An empty set when no initial ids were given, so every speed profile starts
					// unselected.
					HashSet<int> inititalSelectedProfiles = new HashSet<int>(_initialSpeedProfileIds ?? new ReadOnlyList<int>());
					foreach (SafeDrivingSpeedProfile profile in speedProfiles)
					{
						if (profile != null)
						{
							string description = CreateProfileDescription(profile.AllowedSpeedKmh, profile.CriticalSpeedKmh);
							CoreNotificationSafeDrivingSpeedProfileViewModel vm = new CoreNotificationSafeDrivingSpeedProfileViewModel(profile.ProfileId, profile.Name, description)
							{
								IsSelected = inititalSelectedProfiles.Contains(profile.ProfileId)
							};
							// Toggling a speed profile's selection re-validates the page.
							vm.PropertyChanged += OnSpeedProfilePropertyChanged;
							speedProfileViewModels.Add(vm);
						}
					}

					SpeedProfiles = new ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel>(speedProfileViewModels);
					// Flipped only after both lists are in place, so the getters switch from the
					// initial ids to the user's selections in one step.
					_isInited = true;

					Validate();
				});
		}

		private void OnSpeedProfilePropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (e == null)
				return;

			if (e.PropertyName == "IsSelected")
				Validate();
		}

		/// <summary>
		/// Example: 50 and 80.5 give "&lt;allowed label&gt; 50.0 &lt;unit&gt;, &lt;critical
		/// label&gt; 80.5 &lt;unit&gt;", one decimal each.
		/// </summary>
		private string CreateProfileDescription(double allowedSpeedKmh, double criticalSpeedKmh)
		{
			return String.Format("{0} {1:0.0} {2}, {3} {4:0.0} {5}",
				Resources.Trigger_SpeedDefiances_Params_AllowedSpeedLabel, allowedSpeedKmh, Scout.Plugins.Core.Properties.Resources.Sensors_SpeedMeasureUnit,
				Resources.Trigger_SpeedDefiances_Params_CriticalSpeedLabel, criticalSpeedKmh, Scout.Plugins.Core.Properties.Resources.Sensors_SpeedMeasureUnit
				);
		}
		#endregion

		#region INotificationTriggerViewPage implementation
		/// <summary>
		/// Explicit interface members forward straight to the base view model's text and events.
		/// </summary>
		string INotificationTriggerViewPage.ValidationText
		{
			get { return base.ValidationText; }
		}

		event EventHandler INotificationTriggerViewPage.IsValidChanged
		{
			add { base.IsValidChanged += value; }
			remove { base.IsValidChanged -= value; }
		}

		event EventHandler INotificationTriggerViewPage.ValidationTextChanged
		{
			add { base.ValidationTextChanged += value; }
			remove { base.ValidationTextChanged -= value; }
		}

		event EventHandler INotificationTriggerViewPage.IsBusyChanged
		{
			add { base.IsBusyChanged += value; }
			remove { base.IsBusyChanged -= value; }
		}

		event EventHandler INotificationTriggerViewPage.Changed
		{
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
		#endregion

		#region Private
		/// <summary>
		/// Values from the stored condition, used until Init replaces them with the loaded
		/// selections.
		/// </summary>
		private readonly int? _initialSafeDrivingProfileId;
		private readonly IReadOnlyCollection<int> _initialSpeedProfileIds;

		private bool _isInited = false;

		private TimeSpan? _minEventDuration;

		private ObservableCollection<CoreNotificationSafeDrivingProfileViewModel> _safeDrivingProfiles;
		private CoreNotificationSafeDrivingProfileViewModel _selectedSafeDrivingProfile;

		private ObservableCollection<CoreNotificationSafeDrivingSpeedProfileViewModel> _speedProfiles;
		#endregion
	}
}
