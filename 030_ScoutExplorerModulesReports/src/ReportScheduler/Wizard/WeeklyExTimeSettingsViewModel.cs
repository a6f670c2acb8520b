/*
 * Backs a scheduler wizard page where a weekly report's data period (begin and end) and its build
 * moment are each picked as a weekday of the previous or current week plus a time of day. Each
 * moment is kept in two linked forms: a slider value in seconds counted from previous-week Monday
 * 00:00, and a selected day item plus a time. Setting a slider value decodes it into a day and a
 * time through GetWeeklyExTimeFromSeconds, and setting a time re-encodes the slider value. Every
 * change reruns Validate, which requires begin < end < build. OnInit loads saved settings from the
 * shared wizard context, and ApplyPageChanges writes them back together with the chosen time zone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
	public sealed class WeeklyExTimeSettingsViewModel : WizardPageViewModelBase
	{
		/// <summary>
		/// Shared wizard state, read in the constructor and OnInit and written only by
		/// ApplyPageChanges.
		/// </summary>
		private readonly SchedulerWizardContext _context;
		/// <summary>
		/// Picked times. Only their TimeOfDay is read; the day comes from the matching selected day
		/// item.
		/// </summary>
		private DateTime? _buildTime;
		private DateTime? _beginTime;
		private DateTime? _endTime;
		/// <summary>
		/// Selected day items, set from decoded slider values as a PeriodDays entry, or null when a
		/// value matches no entry.
		/// </summary>
		private WeekExDayItem _selectedBuildDay;
		private WeekExDayItem _selectedBeginDay;
		private WeekExDayItem _selectedEndDay;
		private ObservableCollection<WeekExDayItem> _periodDays;
		private string _errorText;
		private bool _timeZoneVizible;
		private ObservableCollection<ScoutTimeZoneInfo> _availableTimeZones;
		private ScoutTimeZoneInfo _selectedTimeZone;

		public DateTime? BuildTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _buildTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_buildTime = value;
				// EndTime is re-announced because its error in the indexer also compares against
				// the build time.
				RaisePropertyChanged(nameof(BuildTime));
				RaisePropertyChanged(nameof(EndTime));
				Validate();

				// With no time there is nothing to encode, so the slider keeps its old value.
				if (!_buildTime.HasValue) return;

				WeekExDayItem day;
				TimeSpan dayTime;
				// Decodes the current slider value to see whether only the time of day differs.
				GetWeeklyExTimeFromSeconds(ThirdValue, out day, out dayTime);

				// The slider is rewritten only when the page is valid and the time actually
				// changed. A ThirdValue write sets BuildTime to the same time of day it decoded,
				// so the re-entry stops here instead of looping.
				if (IsValid && _buildTime.Value.TimeOfDay != dayTime)
				{
					if (SelectedBuildDay == null) return;

					// Encodes back as (offset + 7) days plus the time of day. Example:
					// current-week Tuesday (offset 1) at 14:00 gives 8 × 86400 + 50400 = 741600
					// seconds.
					ThirdValue = (int) (TimeSpan.FromDays(SelectedBuildDay.DaysOffsetOfCurrentMonday + 7) + _buildTime.Value.TimeOfDay).TotalSeconds;
				}
			}
		}

		public DateTime? BeginTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _beginTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_beginTime = value;
				RaisePropertyChanged(nameof(BeginTime));
				// EndTime's error in the indexer also depends on the begin time.
				RaisePropertyChanged(nameof(EndTime));
				Validate();

				if (!_beginTime.HasValue) return;

				WeekExDayItem day;
				TimeSpan time;
				GetWeeklyExTimeFromSeconds(FirstValue, out day, out time);

				if (IsValid && _beginTime.Value.TimeOfDay != time)
				{
					if (SelectedBeginDay == null) return;

					// Same encoding as the build time, with the begin day's offset.
					FirstValue = (int) (TimeSpan.FromDays(SelectedBeginDay.DaysOffsetOfCurrentMonday + 7) + _beginTime.Value.TimeOfDay).TotalSeconds;
				}
			}
		}

		public DateTime? EndTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _endTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_endTime = value;
				// Both neighbours are re-announced because the indexer checks end against begin
				// and against build.
				RaisePropertyChanged(nameof(EndTime));
				RaisePropertyChanged(nameof(BeginTime));
				RaisePropertyChanged(nameof(BuildTime));
				Validate();

				if (!_endTime.HasValue) return;

				WeekExDayItem day;
				TimeSpan time;
				GetWeeklyExTimeFromSeconds(SecondValue, out day, out time);

				if (IsValid && _endTime.Value.TimeOfDay != time)
				{
					if (SelectedEndDay == null) return;

					SecondValue = (int) (TimeSpan.FromDays(SelectedEndDay.DaysOffsetOfCurrentMonday + 7) + _endTime.Value.TimeOfDay).TotalSeconds;
				}
			}
		}

		public WeekExDayItem SelectedBuildDay
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _selectedBuildDay;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				// Changing only the day does not rewrite the slider here. Validate pushes slider
				// values only when the page turns from invalid to valid.
				_selectedBuildDay = value;
				RaisePropertyChanged(nameof(SelectedBuildDay));
				RaisePropertyChanged(nameof(SelectedBuildDayLabel));
				Validate();
			}
		}

		public string SelectedBuildDayLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Shows the day name only, without the week kind; null when no day is selected.
				return _selectedBuildDay?.DayName;
			}
		}

		public WeekExDayItem SelectedBeginDay
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _selectedBeginDay;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_selectedBeginDay = value;
				RaisePropertyChanged(nameof(SelectedBeginDay));
				RaisePropertyChanged(nameof(SelectedBeginDayLabel));
				Validate();
			}
		}

		public string SelectedBeginDayLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// When no day is selected, both parts are empty and the label is a single space.
				return $"{_selectedBeginDay?.DayName} {_selectedBeginDay?.WeekKindName}";
			}
		}

		public WeekExDayItem SelectedEndDay
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _selectedEndDay;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_selectedEndDay = value;
				RaisePropertyChanged(nameof(SelectedEndDay));
				RaisePropertyChanged(nameof(SelectedEndDayLabel));
				Validate();
			}
		}

		public string SelectedEndDayLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return $"{_selectedEndDay?.DayName} {_selectedEndDay?.WeekKindName}";
			}
		}

		public ObservableCollection<WeekExDayItem> PeriodDays
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _periodDays;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_periodDays = value;
				RaisePropertyChanged(nameof(PeriodDays));
			}
		}

		public string ErrorText
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _errorText;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_errorText = value;
				RaisePropertyChanged(nameof(ErrorText));
			}
		}

		public bool IsTimeZoneVizible
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _timeZoneVizible;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				// Skips the notification when the value is unchanged.
				if (_timeZoneVizible == value)
					return;

				_timeZoneVizible = value;
				RaisePropertyChanged(nameof(IsTimeZoneVizible));
			}
		}

		public ObservableCollection<ScoutTimeZoneInfo> AvailableTimeZones
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _availableTimeZones;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_availableTimeZones = value;
				RaisePropertyChanged(nameof(AvailableTimeZones));
			}
		}

		public ScoutTimeZoneInfo SelectedTimeZone
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _selectedTimeZone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_selectedTimeZone = value;
				RaisePropertyChanged(nameof(SelectedTimeZone));
			}
		}

		/// <summary>
		/// Slider bounds in seconds, set once by InitSlider.
		/// </summary>
		public int MinValue { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
		public int MaxValue { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

		public int Step { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
		public int ThirdValueMin { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
		public int TickSize { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

		public int FirstValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _firstValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				// Decodes the slider value into the begin day and a time placed on today's date.
				// Only the TimeOfDay of that date is used later.
				_firstValue = value;
				RaisePropertyChanged(nameof(FirstValue));

				WeekExDayItem day;
				TimeSpan dayTime;
				GetWeeklyExTimeFromSeconds(_firstValue, out day, out dayTime);

				// The day is set before the time so that the BeginTime setter's Validate and
				// re-encoding already see the new day.
				SelectedBeginDay = day;
				BeginTime = DateTimeHelper.Now.Date.Add(dayTime);
			}
		}

		public int SecondValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _secondValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_secondValue = value;
				RaisePropertyChanged(nameof(SecondValue));

				WeekExDayItem day;
				TimeSpan dayTime;
				GetWeeklyExTimeFromSeconds(_secondValue, out day, out dayTime);

				// Same decoding as FirstValue, feeding the end day and time.
				SelectedEndDay = day;
				EndTime = DateTimeHelper.Now.Date.Add(dayTime);
			}
		}

		public int ThirdValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return _thirdValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				_thirdValue = value;
				RaisePropertyChanged(nameof(ThirdValue));

				WeekExDayItem day;
				TimeSpan dayTime;
				GetWeeklyExTimeFromSeconds(_thirdValue, out day, out dayTime);

				// Same decoding as FirstValue, feeding the build day and time.
				SelectedBuildDay = day;
				BuildTime = DateTimeHelper.Now.Date.Add(dayTime);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitSlider()
		{
			MinValue = 0;
			// Covers 14 days: 0 is previous-week Monday 00:00 and 1209599 (14 × 86400 − 1) is
			// current-week Sunday 23:59:59.
			MaxValue = (int)TimeSpan.FromDays(14).TotalSeconds - 1;
			// Lower bound for the build slider: 604800 seconds, which is current-week Monday
			// 00:00.
			ThirdValueMin = (int) TimeSpan.FromDays(7).TotalSeconds;
			// Step and tick are both one day, 86400 seconds.
			Step = (int) TimeSpan.FromDays(1).TotalSeconds;
			TickSize = (int) TimeSpan.FromDays(1).TotalSeconds;
		}

		private int _firstValue;
		private int _secondValue;
		private int _thirdValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetWeeklyExTimeFromSeconds(int seconds, out WeekExDayItem day, out TimeSpan dayTime)
		{
			var time = TimeSpan.FromSeconds(seconds);
			// Example: 207000 seconds is 2 days 9:30, so Days is 2, the offset is 2 − 7 = −5
			// (previous-week Wednesday), and dayTime is 9:30.
			var daysOffsetFromCurrentMonday = time.Days - 7;

			dayTime = time.Add(TimeSpan.FromDays(-time.Days));
			// The day is null when PeriodDays is unset or no entry has that offset, for example
			// for values of 14 days or more.
			day = PeriodDays?.FirstOrDefault(item => item != null && item.DaysOffsetOfCurrentMonday == daysOffsetFromCurrentMonday);
		}

		/// <summary>
		/// One selectable weekday. In the items the constructor builds, DaysOffsetOfCurrentMonday
		/// runs from −7 (previous Monday) to 6 (current Sunday).
		/// </summary>
		public sealed class WeekExDayItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public WeekExDayItem(string dayName, string weekKindName, short daysOffsetOfCurrentMonday)
			{
				DayName = dayName;
				WeekKindName = weekKindName;
				DaysOffsetOfCurrentMonday = daysOffsetOfCurrentMonday;
			}

			public string DayName { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
			public string WeekKindName { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
			public short DaysOffsetOfCurrentMonday { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WeeklyExTimeSettingsViewModel(SchedulerWizardContext context, List<ScoutTimeZoneInfo> timeZoneInfos)
		{
			_context = context;
			AvailableTimeZones = new ObservableCollection<ScoutTimeZoneInfo>(timeZoneInfos);

			var currentUserTimeZoneOlsonId = ScoutServerConnection.Instance?.CurrentUser?.TimeZoneOlsonId;
			// The time zone chooser is shown only when editing a task whose stored zone differs
			// from the current user's. The first condition already guarantees _context is non-null
			// before CustomTimezoneOlsonId is read.
			if ((_context?.IsEditingTask ?? false) && currentUserTimeZoneOlsonId != _context.CustomTimezoneOlsonId)
			{
				IsTimeZoneVizible = true;
			}

			InitSlider();

			var previousWeek = Resources.WeeklyExTimeSettingsViewModel_OfPreviousWeek;
			var currentWeek = Resources.WeeklyExTimeSettingsViewModel_OfCurrentWeek;
			// Fourteen items with offsets −7 to 6 in order, so each list position equals the
			// slider's day index (offset + 7).
			var weekDayItems = new List<WeekExDayItem>
			{
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_monday, previousWeek, -7),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Tuesday, previousWeek, -6),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Wednesday, previousWeek, -5),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Thursday, previousWeek, -4),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Friday, previousWeek, -3),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Saturday, previousWeek, -2),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Sunday, previousWeek, -1),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_monday, currentWeek, 0),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Tuesday, currentWeek, 1),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Wednesday, currentWeek, 2),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Thursday, currentWeek, 3),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Friday, currentWeek, 4),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Saturday, currentWeek, 5),
				new WeekExDayItem(Resources.WeeklyExTimeSettingsViewModel_Sunday, currentWeek, 6)
			};
			PeriodDays = new ObservableCollection<WeekExDayItem>(weekDayItems);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnInit()
		{
			// Leaves the page empty unless the context holds weekly-ex settings.
			if (!(_context?.TimeSettings is SchedulingWeeklyExPeriodSettings settings))
				return;

			// Adding 7 turns an offset of −7 to 6 into a day index of 0 to 13, counted from
			// previous-week Monday.
			var firstDaysMondayOffset = settings.PeriodBegin.DaysOffsetFromCurrentMonday + 7;
			var secondDaysMondayOffset = settings.PeriodEnd.DaysOffsetFromCurrentMonday + 7;
			var thirdDaysMondayOffset = settings.BuildTime.DaysOffsetFromCurrentMonday + 7;

			var seconds = (TimeSpan.FromDays(thirdDaysMondayOffset)
														 + settings.BuildTime.TimeOfDay).TotalSeconds;
			// Build is loaded first, then begin, then end. Each setter reruns Validate, and on a
			// first load only the last assignment finds all three days and times present. IsValid
			// can therefore turn true only then, and Validate pushes the three computed values
			// back at that point.
			ThirdValue = (int)seconds;

			seconds = (TimeSpan.FromDays(firstDaysMondayOffset) + settings.PeriodBegin.TimeOfDay).TotalSeconds;
			FirstValue = (int)seconds;

			seconds = (TimeSpan.FromDays(secondDaysMondayOffset) + settings.PeriodEnd.TimeOfDay).TotalSeconds;
			SecondValue = (int)seconds;

			// May be null when TimeZoneController.Instance is null.
			SelectedTimeZone = TimeZoneController.Instance?.GetTimeZoneByOlsonId(_context?.CustomTimezoneOlsonId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ApplyPageChanges()
		{
			var context = _context;
			// Returns false and leaves the context untouched when any of the six parts is missing.
			if ((context == null) || !BuildTime.HasValue || !BeginTime.HasValue || !EndTime.HasValue || SelectedBeginDay == null || SelectedEndDay == null || SelectedBuildDay == null)
				return false;

			WeeklyExPeriodTime buildTime = new WeeklyExPeriodTime(BuildTime.Value.TimeOfDay, SelectedBuildDay.DaysOffsetOfCurrentMonday);
			WeeklyExPeriodTime periodBegin = new WeeklyExPeriodTime(BeginTime.Value.TimeOfDay, SelectedBeginDay.DaysOffsetOfCurrentMonday);
			WeeklyExPeriodTime periodEnd = new WeeklyExPeriodTime(EndTime.Value.TimeOfDay, SelectedEndDay.DaysOffsetOfCurrentMonday);

			// Stores the chosen zone id (null when none is selected) alongside new settings built
			// from each time of day and its day offset.
			context.CustomTimezoneOlsonId = SelectedTimeZone?.OlsonId;
			context.TimeSettings = new SchedulingWeeklyExPeriodSettings(buildTime, periodBegin, periodEnd);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Validate()
		{
			bool isTimeAvailable = false;
			bool isTimeInCorrectOrder = false;

			var firstValue = 0;
			var secondValue = 0;
			var thirdValue = 0;

			// All six inputs must be present before the ordering is checked.
			if (SelectedBuildDay != null && SelectedBeginDay != null && SelectedEndDay != null && BuildTime.HasValue && BeginTime.HasValue && EndTime.HasValue)
			{
				isTimeAvailable = true;

				// Each moment becomes an absolute span from previous-week Monday, the same
				// encoding the slider values use.
				var periodBeginTime = TimeSpan.FromDays(SelectedBeginDay.DaysOffsetOfCurrentMonday + 7) + BeginTime.Value.TimeOfDay;
				var periodEndTime = TimeSpan.FromDays(SelectedEndDay.DaysOffsetOfCurrentMonday + 7) + EndTime.Value.TimeOfDay;
				var buildTime = TimeSpan.FromDays(SelectedBuildDay.DaysOffsetOfCurrentMonday + 7) + BuildTime.Value.TimeOfDay;

				// The order is strict, so equal moments fail. Example: begin at 0, end at 6 d 23 h
				// and build at 7 d 6 h pass.
				if (periodBeginTime < periodEndTime && periodEndTime < buildTime)
				{
					isTimeInCorrectOrder = true;
					firstValue = (int)periodBeginTime.TotalSeconds;
					secondValue = (int)periodEndTime.TotalSeconds;
					thirdValue = (int)buildTime.TotalSeconds;
				}
			}

			if (!isTimeInCorrectOrder)
			{
				ErrorText = Resources.DailyExTimeSettingsViewModel_ValidationText;
			}

			if (!isTimeAvailable)
			{
				// Assigned after the order message so that it wins when inputs are missing, since
				// that case also fails the order check.
				ErrorText = Resources.WeeklyExTimeSettingsViewModel_Validate_InputValuesCantBeEmpty;
			}

			// Previous validity is captured so values are pushed only on the invalid-to-valid
			// transition. Pushing on every valid call would recurse, because each slider setter
			// calls Validate again through its day and time setters.
			var isValid = IsValid;
			IsValid = isTimeAvailable & isTimeInCorrectOrder;

			if (IsValid && !isValid)
			{
				// Each of these writes re-enters Validate, which by then sees IsValid already true
				// and does not push again.
				FirstValue = firstValue;
				SecondValue = secondValue;
				ThirdValue = thirdValue;
			}
		}

		public override string this[string columnName]
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Per-column error text for the three time pickers. Returns null (no error) when
				// any day is unselected, and for any other column name.
				if (SelectedBuildDay == null || SelectedBeginDay == null || SelectedEndDay == null)
					return null;

				// Same encoding as Validate, but a missing time stays null so that only its own
				// column reports it.
				var periodBeginTime = BeginTime.HasValue ? TimeSpan.FromDays(SelectedBeginDay.DaysOffsetOfCurrentMonday + 7) + BeginTime.Value.TimeOfDay : null as TimeSpan?;
				var periodEndTime = EndTime.HasValue ? TimeSpan.FromDays(SelectedEndDay.DaysOffsetOfCurrentMonday + 7) + EndTime.Value.TimeOfDay : null as TimeSpan?;
				var buildTime = BuildTime.HasValue ? TimeSpan.FromDays(SelectedBuildDay.DaysOffsetOfCurrentMonday + 7) + BuildTime.Value.TimeOfDay : null as TimeSpan?;

				if (columnName == nameof(BeginTime))
				{
					if (!periodBeginTime.HasValue)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}

					// Begin is compared only when end exists.
					if (periodEndTime.HasValue && !(periodBeginTime.Value < periodEndTime.Value))
					{
						return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
					}
				}

				if (columnName == nameof(EndTime))
				{
					if (!periodEndTime.HasValue)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}

					if (periodBeginTime.HasValue && buildTime.HasValue)
					{
						// End must lie strictly between begin and build, and it is compared only
						// once both neighbours exist.
						if (!(periodEndTime.Value > periodBeginTime.Value) || !(periodEndTime.Value < buildTime.Value))
						{
							return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
						}
					}
				}

				if (columnName == nameof(BuildTime))
				{
					if (!buildTime.HasValue)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}

					// Build must come strictly after the end of the period.
					if (periodEndTime.HasValue && !(buildTime.Value > periodEndTime.Value))
					{
						return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
					}
				}

				return null;
			}
		}
	}
}
