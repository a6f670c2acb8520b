/*
 * Holds the minimum satellite count and minimum event duration entered on the satellite trigger's
 * parameters page and reports their validity through the base view model. Each setter raises
 * PropertyChanged and then re-runs Validate, which updates IsValid and ValidationText. The
 * explicit INotificationTriggerViewPage members forward to the base class's text and events. Only
 * the satellite count is checked, against the range 1 to 6.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Satellites
{
	public class CoreNotificationSatellitesTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
	{
		#region Properties
		public TimeSpan? MinEventDuration
		{
			get { return _minEventDuration; }
			set
			{
				_minEventDuration = value;
				RaisePropertyChanged("MinEventDuration");
				Validate();
			}
		}

		public TimeSpan? MinEventDurationMin
		{
			get { return TimeSpan.FromSeconds(10); }
		}

		public TimeSpan? MinEventDurationMax
		{
			get { return TimeSpan.FromHours(99); }
		}

		/// <summary>
		/// Nullable so that an emptied field can be held; null counts as invalid.
		/// </summary>
		public int? MinSatelliteCount
		{
			get { return _minSatelliteCount; }
			set
			{
				_minSatelliteCount = value;
				RaisePropertyChanged("MinSatelliteCount");
				Validate();
			}
		}

		public int MinSatelliteCountMin
		{
			get { return 1; }
		}

		public int MinSatelliteCountMax
		{
			get { return 6; }
		}
		#endregion

		#region Constructor
		public CoreNotificationSatellitesTriggerSettingsViewModel(int minSatelliteCount, TimeSpan minEventDuration)
		{
			MinSatelliteCount = minSatelliteCount;
			MinEventDuration = minEventDuration;
		}
		#endregion

		#region Overrided validation
		/// <summary>
		/// Returns the count error text only for MinSatelliteCount. Every other name,
		/// MinEventDuration included, gets an empty string.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				if (columnName == "MinSatelliteCount")
					if (!MinSatelliteCount.HasValue || MinSatelliteCount.Value < MinSatelliteCountMin || MinSatelliteCount.Value > MinSatelliteCountMax)
						return GetSatelliteCountErrorText();

				return string.Empty;
			}
		}

		/// <summary>
		/// Example: a count of 7 sets IsValid false and the range text ending in (1-6), while a
		/// count of 4 clears the text.
		/// </summary>
		public void Validate()
		{
			if (!MinSatelliteCount.HasValue || MinSatelliteCount.Value < MinSatelliteCountMin || MinSatelliteCount.Value > MinSatelliteCountMax)
			{
				IsValid = false;
				ValidationText = GetSatelliteCountErrorText();
				return;
			}

			IsValid = true;
			ValidationText = string.Empty;
		}

		/// <summary>
		/// Appends the allowed range to the resource label, giving "&lt;label&gt; (1-6)".
		/// </summary>
		private string GetSatelliteCountErrorText()
		{
			return string.Format(
				"{0} ({1}-{2})",
				Resources.Trigger_Satellites_Params_Validation_MinSatelliteCount,
				MinSatelliteCountMin,
				MinSatelliteCountMax
				);
		}
		#endregion

		public void Init() { }

		#region Privates
		private TimeSpan? _minEventDuration;
		private int? _minSatelliteCount;
		#endregion

		#region INotificationTriggerViewPage implementation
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
	}
}
