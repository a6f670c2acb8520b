/*
 * Backs a wizard page where the user picks a day of the month, a time of day and, in some cases, a
 * time zone for a monthly schedule. OnInit loads values from the shared SchedulerWizardContext,
 * but only when its TimeSettings is a SchedulingMonthlyExPeriodSettings. ApplyPageChanges writes a
 * new settings object and the chosen zone's Olson id back to that same context. Both the day and
 * the time must be set for IsValid to be true, and the indexer gives a message for whichever one
 * is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
	public sealed class MonthlyExTimeSettingsViewModel : WizardPageViewModelBase
	{
		private readonly SchedulerWizardContext _context;

		private DateTime? _buildTime;
		private int? _buildDay;
		private bool _timeZoneVizible;
		private ObservableCollection<ScoutTimeZoneInfo> _availableTimeZones;
		private ScoutTimeZoneInfo _selectedTimeZone;

		public DateTime? BuildTime
		{
			get { return _buildTime; }
			set
			{
                _buildTime = value;
                RaisePropertyChanged(nameof(BuildTime));
			    RaisePropertyChanged(nameof(IsValid));
			}
		}

		/// <summary>
		/// The upper bound is the length of the current month by DateTimeHelper.Now, not of the
		/// month the report will run in; in a 30-day month a stored day of 31 is clamped to 30.
		/// </summary>
		public int BuildDayMaxValue => DateTime.DaysInMonth(DateTimeHelper.Now.Date.Year, DateTimeHelper.Now.Date.Month);

		public int BuildDayMinValue => 1;

		public int? BuildDay
		{
			get { return _buildDay; }
			set
			{
			    // Null skips clamping so the field can be cleared, which makes IsValid false; e.g.
			    // 0 becomes 1 and 40 in April becomes 30.
			    if (value.HasValue) 
			    { 
                    if (value > BuildDayMaxValue)
                    {
                        value = BuildDayMaxValue;
                    }
			        if (value < BuildDayMinValue)
			        {
			            value = BuildDayMinValue;
			        }
			    }
			    _buildDay = value;
                RaisePropertyChanged(nameof(BuildDay));
			    RaisePropertyChanged(nameof(IsValid));
			}
		}

	    public bool IsTimeZoneVizible
		{
            get { return _timeZoneVizible; }
			set
			{
				if (_timeZoneVizible == value)
				{
					return;
				}

				_timeZoneVizible = value;

				RaisePropertyChanged(nameof(IsTimeZoneVizible));
			}
		}

		public ObservableCollection<ScoutTimeZoneInfo> AvailableTimeZones
		{
            get { return _availableTimeZones; }
			set
			{
				_availableTimeZones = value;

				RaisePropertyChanged(nameof(AvailableTimeZones));
			}
		}

		public ScoutTimeZoneInfo SelectedTimeZone
		{
            get { return _selectedTimeZone; }
			set
			{
								_selectedTimeZone = value;

				RaisePropertyChanged(nameof(SelectedTimeZone));
			}
		}

        public MonthlyExTimeSettingsViewModel([NotNull] SchedulerWizardContext context, List<ScoutTimeZoneInfo> timeZoneInfos)
		{
			_context = context;
			AvailableTimeZones = new ObservableCollection<ScoutTimeZoneInfo>(timeZoneInfos);

			var current = ScoutServerConnection.Instance?.CurrentUser?.TimeZoneOlsonId;

			// The zone picker is shown only when an existing task is being edited and its custom
			// zone differs from the current user's zone; with no connection or user, current is
			// null and any non-null custom zone counts as different.
			if ((_context?.IsEditingTask ?? false) && current != _context.CustomTimezoneOlsonId)
			{
                IsTimeZoneVizible = true;
			}
		}

		public override void OnInit()
		{
			var timeSettings = _context?.TimeSettings as SchedulingMonthlyExPeriodSettings;
			if (timeSettings == null)
			{
				return;
			}

			// The stored time is a TimeSpan that is placed on today's date only to fit the
			// DateTime? property; ApplyPageChanges keeps just TimeOfDay, so the date part is
			// discarded.
			BuildTime = DateTimeHelper.Now.Date.Add(timeSettings.BuildTime);
			BuildDay = timeSettings.BuildDay;

			// With no controller instance or no matching id this sets null, and ApplyPageChanges
			// would then save a null zone id.
			var timeZone = TimeZoneController.Instance?.GetTimeZoneByOlsonId(_context?.CustomTimezoneOlsonId);
			SelectedTimeZone = timeZone;
		}

		public override bool ApplyPageChanges()
		{
			var context = _context;
			// On failure the context is left untouched, so no partial settings are written.
			if (context == null || !BuildTime.HasValue || !BuildDay.HasValue)
			{
				return false;
			}

			var timeOfDay = BuildTime.Value.TimeOfDay;
			SchedulingMonthlyExPeriodSettings timeSettings = new SchedulingMonthlyExPeriodSettings(BuildDay.Value, timeOfDay);
			context.TimeSettings = timeSettings;
            context.CustomTimezoneOlsonId = SelectedTimeZone?.OlsonId;

			return true;
		}

		public override bool IsValid => base.IsValid && BuildTime.HasValue && BuildDay.HasValue;

        /// <summary>
        /// Gives a validation message only for a missing BuildTime or BuildDay; any other property
        /// name, or a set value, returns null.
        /// </summary>
        public override string this[string columnName]
		{
			get
			{
                if (columnName == nameof(BuildTime)) 
				{
					if (!BuildTime.HasValue) return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
				}

                if (columnName == nameof(BuildDay)) 
				{
					if (!BuildDay.HasValue) return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
				}
				return null;
			}
		}
	}
}
