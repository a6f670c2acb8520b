/*
 * Edit model for the notification settings section. It starts from the given settings, or from the
 * defaults when none are given. Each setter marks the model changed, and only the count is checked
 * against a range. Reading Setting builds a new settings object from the current values.
 */
using System.Runtime.CompilerServices;

using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	/// <summary>
	/// Модель представления раздела настроек
	/// </summary>
	public sealed class StudioNotificationSettingViewModel : SettingInfoViewModelBase
	{
		private int _maxVisibleNotificationCount;
		private bool _playSound;

		public StudioNotificationSettingViewModel(StudioNotificationSettings setting)
			: base(setting)
		{
			// A null setting makes both fields fall back to the definition defaults.
			_maxVisibleNotificationCount = setting == null ? StudioNotificationSettingDefinitions.DefaultMaxVisibleNotificationCount : setting.MaxVisibleNotificationCount;
			_playSound = setting == null ? StudioNotificationSettingDefinitions.DefaultPlaySound : setting.PlaySound;
		}
		
		/// <summary>
		/// Each read builds a fresh object, so one taken earlier does not show later edits.
		/// </summary>
		public override ISetting Setting { get { return new StudioNotificationSettings(MaxVisibleNotificationCount, PlaySound); } }

		public int MaxVisibleNotificationCount
		{
			get { return _maxVisibleNotificationCount; }
			set
			{
				_maxVisibleNotificationCount = value;
				RaisePropertyChanged("MaxVisibleNotificationCount");
				// Only the count takes part in validation, so only this setter tells listeners
				// that validity may have changed.
				RaiseIsValidChanged();
				IsChanged = true;
			}
		}

		public bool PlaySound
		{
			get { return _playSound; }
			set
			{
				_playSound = value;
				RaisePropertyChanged("PlaySound");
				IsChanged = true;
			}
		}

		/// <summary>
		/// An empty column name runs every check at once. For example, a count of 0 is below the
		/// lower limit of 1, so a message comes back and IsValid is false.
		/// </summary>
		public override bool IsValid { get { return string.IsNullOrEmpty(this[string.Empty]); } }

		public override string this[string columnName]
		{
			get
			{
				if (string.IsNullOrEmpty(columnName) || columnName == "MaxVisibleNotificationCount")
				{
					if (MaxVisibleNotificationCount < MinVisibleNotificationCountLimit ||
						MaxVisibleNotificationCount > MaxVisibleNotificationCountLimit)
					{
						return string.Format("Значение должно лежать в пределах от {0} до {1}", MinVisibleNotificationCountLimit,
							MaxVisibleNotificationCountLimit);
					}
				}

				return base[columnName];
			}
		}

		public int MinVisibleNotificationCountLimit { get { return 1; } }
		public int MaxVisibleNotificationCountLimit { get { return StudioNotificationSettingDefinitions.MaxVisibleNotificationCount; } }
	}
}
