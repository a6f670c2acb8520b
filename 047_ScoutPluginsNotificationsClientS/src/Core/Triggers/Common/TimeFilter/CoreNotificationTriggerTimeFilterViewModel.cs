/*
 * Edits the time filter of a notification trigger: a date range, a time-of-day range, a set of
 * weekdays, an allowed interval, a minimum gap between events and a time zone. The constructor
 * fills defaults and then overwrites them from a stored condition, Init loads the time zone list
 * and selects the stored zone, and GetTimeFilterCondition packs the fields back into a condition
 * object. Nearly every filter setter raises its change notification and then calls Validate, which
 * recomputes the per-section validity flags, the border brushes, IsValid and ValidationText.
 * Because each setter validates, the result reflects the state after the last assignment,
 * including the intermediate states passed through in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Module;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter
{
    /// <summary>
    /// Each of the date, time and days sections has a None flag plus Inside/Outside flags that are
    /// set independently. The code treats them as one mode, checking None first, then Inside, and
    /// falling back to Outside.
    /// </summary>
    public class CoreNotificationTriggerTimeFilterViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        /// <summary>
        /// Default used for a new trigger; when a stored condition is given, the constructor
        /// replaces it with the stored NotificationAllowedInterval.
        /// </summary>
        private static readonly TimeSpan AllowedIntervalDefault = TimeSpan.FromDays(1);
        private static readonly TimeSpan MinIntervalBetweenEventsDefault = TimeSpan.Zero;

        /// <summary>
        /// Border of the page as a whole; it does not depend on validation, unlike the three
        /// section brushes below.
        /// </summary>
        public Brush BorderBrush => NotificationModuleColors.LineBrush;

        /// <summary>
        /// Доступные временные зоны.
        /// </summary>
        public ObservableCollection<ScoutTimeZoneInfo> AvailableTimezones { get; private set; }

        /// <summary>
        /// Stays null until Init runs or when no loaded zone matches the stored Olson id.
        /// GetTimeFilterCondition then falls back to _initialTimezoneOlsonId.
        /// </summary>
        private ScoutTimeZoneInfo _selectedTimezone = null;
        /// <summary>
        /// Выбранная временная зона.
        /// </summary>
        public ScoutTimeZoneInfo SelectedTimezone
        {
            get
            {
                return _selectedTimezone;
            }
            set
            {
                _selectedTimezone = value;
                RaisePropertyChanged("SelectedTimezone");
            }
        }



        /// <summary>
        /// Starts false, but the first Validate call from a setter in the constructor overwrites
        /// it, so the initial value is never shown on its own.
        /// </summary>
        private bool _isDateValid = false;
        /// <summary>
        /// Опции фильтрации по дате не конфликтуют между собой.
        /// </summary>
        public bool IsDateEnabled => !DateModeIsNone;
        /// <summary>
        /// Setting this also raises DateBorderBrush, because that brush is computed from this flag
        /// and has no setter of its own to notify bindings.
        /// </summary>
        public bool IsDateValid
        {
            get
            {
                return _isDateValid;
            }
            set
            {
                _isDateValid = value;
                RaisePropertyChanged("IsDateValid");
                RaisePropertyChanged("DateBorderBrush");
            }
        }
        /// <summary>
        /// Shows the invalid colour only when the date filter is enabled. A disabled section never
        /// shows as red, even if its validity flag is false.
        /// </summary>
        public Brush DateBorderBrush
        {
            get
            {
                if (IsDateEnabled && !IsDateValid)
                {
                    return NotificationModuleColors.InvalidLineBrush;
                }

                return NotificationModuleColors.LineBrush;
            }
        }

        /// <summary>
        /// Setting None also raises IsDateEnabled, because that property is derived from this flag,
        /// and then revalidates so that a disabled section stops counting as invalid.
        /// </summary>
        private bool _dateModeIsNone;
        public bool DateModeIsNone
        {
            get
            {
                return _dateModeIsNone;
            }
            set
            {
                _dateModeIsNone = value;
                RaisePropertyChanged("DateModeIsNone");
                RaisePropertyChanged("IsDateEnabled");
                Validate();
            }
        }
        private bool _dateModeIsInside;
        public bool DateModeIsInside
        {
            get
            {
                return _dateModeIsInside;
            }
            set
            {
                _dateModeIsInside = value;
                RaisePropertyChanged("DateModeIsInside");
                Validate();
            }
        }
        private bool _dateModeIsOutside;
        public bool DateModeIsOutside
        {
            get
            {
                return _dateModeIsOutside;
            }
            set
            {
                _dateModeIsOutside = value;
                RaisePropertyChanged("DateModeIsOutside");
                Validate();
            }
        }

        /// <summary>
        /// The value used when building the condition. Validate checks DateBeginPreview instead, so
        /// the two can differ while the preview is being edited.
        /// </summary>
        private DateTime? _dateBegin;
        public DateTime? DateBegin
        {
            get
            {
                return _dateBegin;
            }
            set
            {
                _dateBegin = value;
                // Writes the preview field directly, without raising DateBeginPreview, so that
                // validation after a committed change sees the same value. Bindings to the preview
                // are not told about this copy.
                _dateBeginPreview = _dateBegin;
                RaisePropertyChanged("DateBegin");
                Validate();
            }
        }
        /// <summary>
        /// Validate reads only this preview value for the date checks, so a cleared or reversed
        /// preview makes the section invalid even while DateBegin still holds an older value.
        /// </summary>
        private DateTime? _dateBeginPreview;
        public DateTime? DateBeginPreview
        {
            get
            {
                return _dateBeginPreview;
            }
            set
            {
                _dateBeginPreview = value;
                RaisePropertyChanged("DateBeginPreview");
                Validate();
            }
        }

        private DateTime? _dateEnd;
        public DateTime? DateEnd
        {
            get
            {
                return _dateEnd;
            }
            set
            {
                _dateEnd = value;
                // Same mirroring as DateBegin: the committed end value is copied to the preview
                // field without a change notification for the preview.
                _dateEndPreview = value;
                RaisePropertyChanged("DateEnd");
                Validate();
            }
        }
        private DateTime? _dateEndPreview;
        public DateTime? DateEndPreview
        {
            get
            {
                return _dateEndPreview;
            }
            set
            {
                _dateEndPreview = value;
                RaisePropertyChanged("DateEndPreview");
                Validate();
            }
        }


        /// <summary>
        /// Mirrors the date section: the flag is rewritten on every Validate call, and its setter
        /// also notifies TimeBorderBrush.
        /// </summary>
        private bool _isTimeValid = false;
        /// <summary>
        /// Опции фильтрации по времени суток не конфликтуют между собой.
        /// </summary>
        public bool IsTimeEnabled => !TimeModeIsNone;
        public bool IsTimeValid
        {
            get
            {
                return _isTimeValid;
            }
            set
            {
                _isTimeValid = value;
                RaisePropertyChanged("IsTimeValid");
                RaisePropertyChanged("TimeBorderBrush");
            }
        }
        /// <summary>
        /// Red only when the time filter is enabled and invalid, the same rule as DateBorderBrush.
        /// </summary>
        public Brush TimeBorderBrush
        {
            get
            {
                if (IsTimeEnabled && !IsTimeValid)
                {
                    return NotificationModuleColors.InvalidLineBrush;
                }

                return NotificationModuleColors.LineBrush;
            }
        }

        /// <summary>
        /// Also notifies IsTimeEnabled, since that getter negates this flag; the time checks in
        /// Validate run only while it is false.
        /// </summary>
        private bool _timeModeIsNone;
        public bool TimeModeIsNone
        {
            get
            {
                return _timeModeIsNone;
            }
            set
            {
                _timeModeIsNone = value;
                RaisePropertyChanged("TimeModeIsNone");
                RaisePropertyChanged("IsTimeEnabled");
                Validate();
            }
        }
        /// <summary>
        /// Inside and Outside here decide which time ranges Validate rejects as empty or as
        /// non-filtering, so changing either one revalidates.
        /// </summary>
        private bool _timeModeIsInside;
        public bool TimeModeIsInside
        {
            get
            {
                return _timeModeIsInside;
            }
            set
            {
                _timeModeIsInside = value;
                RaisePropertyChanged("TimeModeIsInside");
                Validate();
            }
        }
        private bool _timeModeIsOutside;
        public bool TimeModeIsOutside
        {
            get
            {
                return _timeModeIsOutside;
            }
            set
            {
                _timeModeIsOutside = value;
                RaisePropertyChanged("TimeModeIsOutside");
                Validate();
            }
        }

        /// <summary>
        /// A null begin or end passes every time check, because lifted comparisons with null are
        /// false. GetTimeFilterCondition later replaces the null with the matching bound.
        /// </summary>
        private TimeSpan? _timeBegin;
        public TimeSpan? TimeBegin
        {
            get
            {
                return _timeBegin;
            }
            set
            {
                _timeBegin = value;
                RaisePropertyChanged("TimeBegin");
                Validate();
            }
        }
        private TimeSpan? _timeEnd;
        public TimeSpan? TimeEnd
        {
            get
            {
                return _timeEnd;
            }
            set
            {
                _timeEnd = value;
                RaisePropertyChanged("TimeEnd");
                Validate();
            }
        }

        /// <summary>
        /// Значение минимального времени для TimeBegin и TimeEnd.
        /// </summary>
        public TimeSpan? TimeBeginMin => TimeSpan.Zero;
        /// <summary>
        /// Значение максимального времени для TimeBegin.
        /// </summary>
        public TimeSpan? TimeBeginMax => TimeSpan.FromHours(24).Subtract(TimeSpan.FromSeconds(1));
        /// <summary>
        /// Значение минимального времени для TimeEnd.
        /// </summary>
        public TimeSpan? TimeEndMin => TimeSpan.Zero;
        /// <summary>
        /// Значение максимального времени для TimeEnd.
        /// </summary>
        public TimeSpan? TimeEndMax => TimeSpan.FromHours(24);

        /// <summary>
        /// Weekday validity. Only Inside exists for days, so the only check is that at least one
        /// weekday is ticked while the filter is on.
        /// </summary>
        private bool _isDaysValid = false;
        /// <summary>
        /// Опции фильтрации по дням недели не конфликтуют между собой.
        /// </summary>
        public bool IsDaysEnabled => !DaysModeIsNone;
        public bool IsDaysValid
        {
            get
            {
                return _isDaysValid;
            }
            set
            {
                _isDaysValid = value;
                RaisePropertyChanged("IsDaysValid");
                RaisePropertyChanged("DaysBorderBrush");
            }
        }
        public Brush DaysBorderBrush
        {
            get
            {
                if (IsDaysEnabled && !IsDaysValid)
                {
                    return NotificationModuleColors.InvalidLineBrush;
                }

                return NotificationModuleColors.LineBrush;
            }
        }

        /// <summary>
        /// The days filter has no Outside mode. None and Inside are written as a pair from the
        /// stored IsEnabled flag and are read back as the single enabled flag.
        /// </summary>
        private bool _daysModeIsNone;
        public bool DaysModeIsNone
        {
            get
            {
                return _daysModeIsNone;
            }
            set
            {
                _daysModeIsNone = value;
                RaisePropertyChanged("DaysModeIsNone");
                RaisePropertyChanged("IsDaysEnabled");
                Validate();
            }
        }
        /// <summary>
        /// This flag, not the negation of DaysModeIsNone, is what GetTimeFilterCondition passes as
        /// the enabled flag of the days condition.
        /// </summary>
        private bool _daysModeIsInside;
        public bool DaysModeIsInside
        {
            get
            {
                return _daysModeIsInside;
            }
            set
            {
                _daysModeIsInside = value;
                RaisePropertyChanged("DaysModeIsInside");
                Validate();
            }
        }

        /// <summary>
        /// Each weekday setter revalidates, so unticking the last remaining day immediately makes
        /// the days section invalid when it is enabled.
        /// </summary>
        private bool _monday;
        public bool Monday
        {
            get
            {
                return _monday;
            }
            set
            {
                _monday = value;
                RaisePropertyChanged("Monday");
                Validate();
            }
        }
        private bool _tuesday;
        public bool Tuesday
        {
            get
            {
                return _tuesday;
            }
            set
            {
                _tuesday = value;
                RaisePropertyChanged("Tuesday");
                Validate();
            }
        }
        private bool _wednesday;
        public bool Wednesday
        {
            get
            {
                return _wednesday;
            }
            set
            {
                _wednesday = value;
                RaisePropertyChanged("Wednesday");
                Validate();
            }
        }
        private bool _thursday;
        public bool Thursday
        {
            get
            {
                return _thursday;
            }
            set
            {
                _thursday = value;
                RaisePropertyChanged("Thursday");
                Validate();
            }
        }
        private bool _friday;
        public bool Friday
        {
            get
            {
                return _friday;
            }
            set
            {
                _friday = value;
                RaisePropertyChanged("Friday");
                Validate();
            }
        }
        private bool _saturday;
        public bool Saturday
        {
            get
            {
                return _saturday;
            }
            set
            {
                _saturday = value;
                RaisePropertyChanged("Saturday");
                Validate();
            }
        }
        private bool _sunday;
        public bool Sunday
        {
            get
            {
                return _sunday;
            }
            set
            {
                _sunday = value;
                RaisePropertyChanged("Sunday");
                Validate();
            }
        }

        /// <summary>
        /// Unlike the filter properties, this setter does not call Validate. Its range is meant to
        /// be kept by the editor through AllowedIntervalMin and AllowedIntervalMax, and Validate
        /// does not check it.
        /// </summary>
        private TimeSpan? _allowedInterval;
        /// <summary>
        /// Интервал времени для NotificationAllowedInterval.
        /// </summary>
        public TimeSpan? AllowedInterval
        {
            get
            {
                return _allowedInterval;
            }
            set
            {
                _allowedInterval = value;
                RaisePropertyChanged("AllowedInterval");
            }
        }
        /// <summary>
        /// Значение минимального времени для AllowedInterval.
        /// </summary>
        public TimeSpan? AllowedIntervalMin => TimeSpan.FromHours(1);
        /// <summary>
        /// Значение максимального времени для AllowedInterval.
        /// </summary>
        public TimeSpan? AllowedIntervalMax => TimeSpan.FromHours(99);

        /// <summary>
        /// Also not validated here. A null value becomes MinIntervalBetweenEventsMin, which is
        /// zero, when the condition is built.
        /// </summary>
        private TimeSpan? _minIntervalBetweenEvents;
        /// <summary>
        /// Минимальный интервал времени между событиями.
        /// </summary>
        public TimeSpan? MinIntervalBetweenEvents
        {
            get
            {
                return _minIntervalBetweenEvents;
            }
            set
            {
                _minIntervalBetweenEvents = value;
                RaisePropertyChanged("MinIntervalBetweenEvents");
            }
        }
        /// <summary>
        /// Значение минимального времени для MinIntervalBetweenEvents.
        /// </summary>
        public TimeSpan? MinIntervalBetweenEventsMin => TimeSpan.Zero;
        /// <summary>
        /// Значение максимального времени для MinIntervalBetweenEvents.
        /// </summary>
        public TimeSpan? MinIntervalBetweenEventsMax => TimeSpan.FromHours(99);


        /// <summary>
        /// Olson id taken from the stored condition or, for a new trigger, from the current user.
        /// Init uses it to preselect a zone, and it is the fallback when nothing is selected.
        /// </summary>
        private readonly string _initialTimezoneOlsonId;


        /// <summary>
        /// The order matters: defaults are assigned first, so any section missing from the stored
        /// condition keeps its default instead of an unset value.
        /// </summary>
        public CoreNotificationTriggerTimeFilterViewModel(CoreNotificationTriggerTimeFilterCondition initialCondition)
        {
            // Установим значения по умолчанию.
            DateModeIsNone = true;
            {
                // Default date range covers the current local day. For example, today at 00:00:00
                // gives an end value of today at 23:59:59, one day minus one second later.
                DateBegin = DateTimeHelper.Now.Date;
                // The end is derived from DateBegin after it has been set, so the default range
                // cannot be reversed.
                DateEnd = DateBegin.Value.AddDays(1).AddSeconds(-1);
            }
            // The default time range is 00:00 to 24:00, the full day. It passes validation only
            // because the section starts disabled; switching to Inside without editing it reports
            // a non-filtering interval.
            TimeModeIsNone = true;
            {
                TimeBegin = TimeBeginMin;
                TimeEnd = TimeEndMax;
            }
            // All seven days start ticked, so enabling the days filter on a new trigger does not
            // immediately fail the at-least-one-day check.
            DaysModeIsNone = true;
            {
                Monday = true;
                Tuesday = true;
                Wednesday = true;
                Thursday = true;
                Friday = true;
                Saturday = true;
                Sunday = true;
            }

            // The defaults are one day for the allowed interval and zero for the minimum gap; a
            // stored condition replaces both below.
            AllowedInterval = AllowedIntervalDefault;
            MinIntervalBetweenEvents = MinIntervalBetweenEventsDefault;

            // Проинициализируем настройки.
            if (initialCondition != null)
            {
                // The zone is only remembered here. Selecting it has to wait for Init, because the
                // zone list is not loaded yet.
                _initialTimezoneOlsonId = initialCondition.TimezoneOlsonId;

                var dateCondition = initialCondition.DateCondition;
                if (dateCondition != null)
                {
                    // Three comparisons against one mode set the three flags, so exactly one of
                    // them ends up true for the three enum values. Validate runs after each
                    // assignment and briefly sees mixed states.
                    DateModeIsNone = dateCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.None;
                    DateModeIsInside = dateCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.Inside;
                    DateModeIsOutside = dateCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.Outside;
                    DateBegin = dateCondition.BeginDate;
                    DateEnd = dateCondition.EndDate;
                }
                var timeCondition = initialCondition.TimeCondition;
                if (timeCondition != null)
                {
                    TimeModeIsNone = timeCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.None;
                    TimeModeIsInside = timeCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.Inside;
                    TimeModeIsOutside = timeCondition.Mode == CoreNotificationTriggerTimeFilterConditionMode.Outside;
                    TimeBegin = timeCondition.BeginTime;
                    TimeEnd = timeCondition.EndTime;
                }
                var daysCondition = initialCondition.DaysCondition;
                if (daysCondition != null)
                {
                    // Both days flags come from IsEnabled, so a stored enabled condition maps to
                    // Inside and a disabled one maps to None.
                    DaysModeIsNone = !daysCondition.IsEnabled;
                    DaysModeIsInside = daysCondition.IsEnabled;
                    Monday = daysCondition.Monday;
                    Tuesday = daysCondition.Tuesday;
                    Wednesday = daysCondition.Wednesday;
                    Thursday = daysCondition.Thursday;
                    Friday = daysCondition.Friday;
                    Saturday = daysCondition.Saturday;
                    Sunday = daysCondition.Sunday;
                }
                // Stored values are copied as they are, without clamping to the Min and Max bounds
                // exposed to the view.
                AllowedInterval = initialCondition.NotificationAllowedInterval;
                MinIntervalBetweenEvents = initialCondition.MinIntervalBetweenEvents;
            }
            else
            {
                // For a new trigger, both the connection and the user may be absent, in which case
                // the remembered zone id is null and Init selects nothing.
                var currentUser = ScoutServerConnection.Instance?.CurrentUser;
                _initialTimezoneOlsonId = currentUser?.TimeZoneOlsonId;
            }
        }

        /// <summary>
        /// Собирает значения всех полей в объект CoreNotificationTriggerTimeFilterCondition.
        /// Не следует вызывать этот метод без вызова Validate() перед этим и проверки IsValid == true.
        /// </summary>
        /// <returns>Незаданные значения заменяются значениями по умолчанию.</returns>
        public CoreNotificationTriggerTimeFilterCondition GetTimeFilterCondition()
        {
            // The mode chain makes None win, then Inside, otherwise Outside. A null begin date
            // becomes DateTime.MinValue and a null end date becomes DateTime.MaxValue, so the
            // range is unbounded on that side.
            var dateCondition = new CoreNotificationTriggerTimeFilterDateCondition(
                DateModeIsNone ? CoreNotificationTriggerTimeFilterConditionMode.None : DateModeIsInside ? CoreNotificationTriggerTimeFilterConditionMode.Inside : CoreNotificationTriggerTimeFilterConditionMode.Outside,
                DateBegin ?? DateTime.MinValue, DateEnd ?? DateTime.MaxValue);
            // Null times fall back to the exposed bounds: a null begin becomes 00:00 and a null
            // end becomes 24:00.
            var timeCondition = new CoreNotificationTriggerTimeFilterTimeCondition(
                TimeModeIsNone ? CoreNotificationTriggerTimeFilterConditionMode.None : TimeModeIsInside ? CoreNotificationTriggerTimeFilterConditionMode.Inside : CoreNotificationTriggerTimeFilterConditionMode.Outside,
                TimeBegin ?? TimeBeginMin ?? TimeSpan.Zero, TimeEnd ?? TimeEndMax ?? TimeSpan.Zero);
            // Weekday flags are passed even when the days filter is off, so the stored ticks
            // survive switching the filter off and on again.
            var daysCondition = new CoreNotificationTriggerTimeFilterDaysCondition(
                DaysModeIsInside,
                Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday);

            // A null allowed interval becomes the one-hour minimum, not the one-day default used
            // in the constructor.
            var allowedInterval = AllowedInterval ?? AllowedIntervalMin ?? TimeSpan.Zero;
            var minIntervalBetweenEvents = MinIntervalBetweenEvents ?? MinIntervalBetweenEventsMin ?? TimeSpan.Zero;

            // The selected zone takes priority. Without one, the remembered Olson id is kept, so
            // the zone of an existing trigger is not lost when nothing is selected.
            return new CoreNotificationTriggerTimeFilterCondition(
                SelectedTimezone?.OlsonId ?? _initialTimezoneOlsonId,
                dateCondition,
                timeCondition,
                daysCondition,
                allowedInterval,
                minIntervalBetweenEvents
            );
        }

        /// <summary>
        /// Must run before the zone list is usable. Until then AvailableTimezones is null and
        /// SelectedTimezone stays unset.
        /// </summary>
        public void Init()
        {
            // A missing controller yields an empty list rather than an error. Null entries are
            // dropped and the rest are sorted by UTC offset, so the list reads from west to east.
            var timeZones = TimeZoneController.Instance?.GetTimeZones() ?? new ScoutTimeZoneInfo[] { };
            timeZones = timeZones.Where(tz => tz != null).OrderBy(tz => tz.UtcOffset).ToArray();
            AvailableTimezones = new ObservableCollection<ScoutTimeZoneInfo>(timeZones);
            RaisePropertyChanged("AvailableTimezones");

            // Matching is by exact Olson id. When there is no match, or the remembered id is null
            // and no entry has a null id, the selection stays null.
            SelectedTimezone = AvailableTimezones?.FirstOrDefault(tz => string.Equals(tz?.OlsonId, _initialTimezoneOlsonId));

            // Revalidates once the zone list is loaded, so the validity state is current after
            // initialisation.
            Validate();
        }

        /// <summary>
        /// Checks days, then time, then date. Each failing check overwrites validationText, so only
        /// the message of the last failure is shown. For example, an empty weekday set together
        /// with a missing begin date reports the date message.
        /// </summary>
        public void Validate()
        {
            var isValid = true;
            // Stays empty when every check passes, which clears any earlier message.
            var validationText = string.Empty;

            var isDaysValid = true;
            // Applies only when the days filter is enabled and in Inside mode, and requires at
            // least one ticked day.
            if (IsDaysEnabled && DaysModeIsInside && !(Monday || Tuesday || Wednesday || Thursday || Friday || Saturday || Sunday))
            {
                isDaysValid = false;
                validationText = Resources.CommonTrigger_TimeFilter_Days_Validation_EmptyInterval;
            }
            IsDaysValid = isDaysValid;

            var isTimeValid = true;
            // The time checks run only while the time filter is enabled. With TimeModeIsNone set,
            // any range counts as valid.
            if (IsTimeEnabled)
            {
                // Outside 00:00 to 24:00 excludes the whole day, so it would never match and is
                // reported as an empty interval.
                if ((TimeModeIsOutside) && TimeBegin == TimeSpan.Zero && TimeEnd == TimeSpan.FromDays(1))  // Outside, 00:00:00 - 1d
                {
                    isTimeValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Time_Validation_EmptyInterval;
                }
                // Outside with equal ends, for example 10:00 to 10:00, excludes nothing and so
                // does not filter.
                if (TimeModeIsOutside && TimeEnd - TimeBegin == TimeSpan.Zero)  // Outside, x - x
                {
                    isTimeValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Time_Validation_NonFilteringInterval;
                }
                // Inside with equal ends, for example 10:00 to 10:00, admits no time, so it is
                // reported as an empty interval.
                if (TimeModeIsInside && TimeEnd - TimeBegin == TimeSpan.Zero)  // Inside, x - x
                {
                    isTimeValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Time_Validation_EmptyInterval;
                }
                // Inside 00:00 to 24:00 admits every time of day, so the filter would not filter
                // anything.
                if (TimeModeIsInside && TimeBegin == TimeSpan.Zero && TimeEnd == TimeSpan.FromDays(1))  // Inside, 00:00:00 - 1d
                {
                    isTimeValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Time_Validation_NonFilteringInterval;
                }
                // Checked last, so its message replaces the others. For example, 22:00 to 06:00 is
                // rejected here in both modes rather than being read as a range across midnight.
                if (TimeBegin > TimeEnd)  // начало после конца -> неважно, Outside или Inside
                {
                    isTimeValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Time_Validation_BeginLaterEnd;
                }
            }
            IsTimeValid = isTimeValid;

            // The date checks use the preview values. A missing end is checked after a missing
            // begin, so when both are empty the end message is shown.
            var isDateValid = true;
            if (IsDateEnabled)
            {
                // An empty date clears isValid directly, in addition to the section flag.
                if (DateBeginPreview == null)
                {
                    isValid = false;
                    isDateValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Date_Validation_BeginEmpty;
                }
                if (DateEndPreview == null)
                {
                    isValid = false;
                    isDateValid = false;
                    validationText = Resources.CommonTrigger_TimeFilter_Date_Validation_EndEmpty;
                }
                // Compared only when both ends are present. A begin equal to the end is allowed,
                // giving a range of a single instant.
                if (DateBeginPreview != null && DateEndPreview != null)
                {
                    if (DateBeginPreview.Value > DateEndPreview.Value)
                    {
                        isDateValid = false;
                        validationText = Resources.CommonTrigger_TimeFilter_Date_Validation_BeginLaterEnd;
                    }
                }
            }
            // Setting this also refreshes DateBorderBrush.
            IsDateValid = isDateValid;

            // Дополнительно.

            if (!isDateValid || !isTimeValid || !isDaysValid)
            {
                // Any invalid section makes the whole page invalid, so the page can be saved only
                // when all three enabled sections pass.
                isValid = false;
            }

            // IsValid and ValidationText are assigned here and not defined in this class.
            // GetTimeFilterCondition does not check them itself.
            IsValid = isValid;
            ValidationText = validationText;
        }



        /// <summary>
        /// Returns no error for every column, so the view gets no per-field errors. Problems are
        /// shown only through the section border brushes and ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
