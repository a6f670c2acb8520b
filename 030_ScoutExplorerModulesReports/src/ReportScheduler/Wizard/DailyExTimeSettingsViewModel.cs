/*
 * Backs a scheduling wizard page where the report period's begin and end, each on the previous or
 * the current day, and a build time are each edited through a slider and a time picker. Slider
 * values count seconds on a two-day scale, with values below 86400 meaning the previous day and
 * values from 86400 up meaning the current day. Slider setters split a count into a day and a time
 * and set the picker properties. Picker setters run Validate and write a changed time back to the
 * slider. OnInit loads the three values from the context's settings, and ApplyPageChanges stores
 * new settings and a time zone id there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Represents a ViewModel of a wizard page with custom settings for daily extened time period of a scheduling.
    /// </summary>
    public sealed partial class DailyExTimeSettingsViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Read by the constructor and OnInit and written by ApplyPageChanges; every read is
        /// null-guarded, so a null context leaves the page empty and makes ApplyPageChanges return
        /// false.
        /// </summary>
        private readonly SchedulerWizardContext _context;

        #region Properties

        #region Settings

        private DateTime? _buildTime;

        /// <summary>
        /// Gets or sets a time when the task should start.
        /// </summary>
        public DateTime? BuildTime
        {
            get { return _buildTime; }
            set
            {
                _buildTime = value;
                RaisePropertyChanged(nameof(BuildTime));
                // The indexer checks the end time against the build time, so the end picker's
                // error state is refreshed too.
                RaisePropertyChanged(nameof(EndPeriodTime));
                Validate();

                if ( _buildTime == null )
                    return;

                DailyExPeriodDay day;
                TimeSpan time;
                // Only the time part matters here; the build time always lies on the current-day
                // half of the scale.
                GetDailyExTimeFromSeconds(ThirdValue, out day, out time);

                // While the three times are inconsistent the slider is left as it is; Validate
                // pushes all three values once they become valid together.
                if (!IsValid)
                    return;

                // Writing back only on a difference ends the round trip: setting ThirdValue sets
                // BuildTime again with the same time, so the second pass finds them equal.
                // Example: picker 07:30 gives 27000 + 86400 = 113400.
                if (time != _buildTime.Value.TimeOfDay)
                    ThirdValue = (int)(_buildTime.Value.TimeOfDay.TotalSeconds + TimeSpan.FromDays(1).TotalSeconds);
            }
        }

        private DateTime? _beginPeriodTime;
        /// <summary>
        /// Gets or sets the time when the report period begins.
        /// </summary>
        public DateTime? BeginPeriodTime
        {
            get { return _beginPeriodTime; }
            set
            {
                _beginPeriodTime = value;
                RaisePropertyChanged(nameof(BeginPeriodTime));
                RaisePropertyChanged(nameof(EndPeriodTime));

                Validate();

                if (_beginPeriodTime == null)
                    return;

                DailyExPeriodDay day;
                TimeSpan time;
                GetDailyExTimeFromSeconds(FirstValue, out day, out time);

                if (!IsValid)
                    return;

                if (time != _beginPeriodTime.Value.TimeOfDay)
                {
                    // The day is not taken from the picker but from BeginPeriodDay. Example: 22:00
                    // on the previous day stays 79200, and 22:00 on the current day becomes 79200
                    // + 86400 = 165600.
                    var seconds = (int)_beginPeriodTime.Value.TimeOfDay.TotalSeconds;

                    if (BeginPeriodDay == DailyExPeriodDay.Today)
                        seconds += (int)TimeSpan.FromDays(1).TotalSeconds;

                    FirstValue = seconds;
                }
            }
        }

        private DailyExPeriodDay _beginPeriodDay;
        /// <summary>
        /// Gets or sets the day on which the report period begins.
        /// </summary>
        public DailyExPeriodDay BeginPeriodDay
        {
            get { return _beginPeriodDay; }
            set
            {
                // Changing the day alone does not move the slider; it only changes what Validate
                // and the indexer compare.
                _beginPeriodDay = value;

                RaisePropertyChanged(nameof(BeginPeriodDay));

                Validate();
            }
        }

        private DateTime? _endPeriodTime;
        /// <summary>
        /// Gets or sets the time when the report period ends.
        /// </summary>
        public DateTime? EndPeriodTime
        {
            get { return _endPeriodTime; }
            set
            {
                _endPeriodTime = value;
                RaisePropertyChanged(nameof(EndPeriodTime));
                // The indexer checks both the begin and the build time against the end time, so
                // their error states are refreshed as well.
                RaisePropertyChanged(nameof(BeginPeriodTime));
                RaisePropertyChanged(nameof(BuildTime));

                Validate();

                if (_endPeriodTime == null)
                    return;

                DailyExPeriodDay day;
                TimeSpan time;
                GetDailyExTimeFromSeconds(SecondValue, out day, out time);

                if (!IsValid)
                    return;

                if (time != _endPeriodTime.Value.TimeOfDay)
                {
                    var seconds = (int)_endPeriodTime.Value.TimeOfDay.TotalSeconds;

                    // Same encoding as the begin time: a current-day end is shifted into the upper
                    // half of the scale.
                    if (EndPeriodDay == DailyExPeriodDay.Today)
                        seconds += (int)TimeSpan.FromDays(1).TotalSeconds;

                    SecondValue = seconds;
                }
            }
        }

        private DailyExPeriodDay _endPeriodDay;
        /// <summary>
        /// Gets or sets the day on which the report period ends.
        /// </summary>
        public DailyExPeriodDay EndPeriodDay
        {
            get { return _endPeriodDay; }
            set
            {
                _endPeriodDay = value;
                RaisePropertyChanged(nameof(EndPeriodDay));
                Validate();
            }
        }

        private string _selectedFromDayCapture;
        /// <summary>
        /// Gets or sets the caption of the day on which the report period begins.
        /// </summary>
        public string SelectedFromDayCapture
        {
            get { return _selectedFromDayCapture; }
            set
            {
                _selectedFromDayCapture = value;
                RaisePropertyChanged(nameof(SelectedFromDayCapture));
            }
        }

        private string _selectedToDayCapture;
        /// <summary>
        /// Gets or sets the caption of the day on which the report period ends.
        /// </summary>
        public string SelectedToDayCapture
        {
            get { return _selectedToDayCapture; }
            set
            {
                _selectedToDayCapture = value;
                RaisePropertyChanged(nameof(SelectedToDayCapture));
            }
        }
        #endregion

        #region Validation
        private string _errorText;

        /// <summary>
        /// Gets or sets an error text which is shown in a tooltip.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        /// <summary>
        /// Raises a notification only on an actual change, unlike the other setters here.
        /// </summary>
        public bool IsTimeZoneVizible
        {
            get => _timeZoneVizible;
            set
            {
                if(_timeZoneVizible == value)
                    return;
                _timeZoneVizible = value;
                RaisePropertyChanged(nameof(IsTimeZoneVizible));
            }
        }

        private bool _timeZoneVizible;

        public ObservableCollection<ScoutTimeZoneInfo> AvailableTimeZones
        {
            get => _availableTimeZones;
            set
            {
                _availableTimeZones = value;
                RaisePropertyChanged(nameof(AvailableTimeZones));
            }
        }
        private ObservableCollection<ScoutTimeZoneInfo> _availableTimeZones;

        /// <summary>
        /// ApplyPageChanges stores this zone's OlsonId in the context, or null when nothing is
        /// selected.
        /// </summary>
        public ScoutTimeZoneInfo SelectedTimeZone
        {
            get => _selectedTimeZone;
            set
            {
                _selectedTimeZone = value;
                RaisePropertyChanged(nameof(SelectedTimeZone));
            }
        }

        private ScoutTimeZoneInfo _selectedTimeZone;

        #endregion

        #region Slider
        /// <summary>
        /// Slider bounds in seconds, set once by InitSlider from the constructor.
        /// </summary>
        public int MinValue { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int MaxValue { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int Step { get;[MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int ThirdValueMin { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int TickSize { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private int _firstValue;
        public int FirstValue
        {
            get { return _firstValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _firstValue = value;
                RaisePropertyChanged(nameof(FirstValue));
                DailyExPeriodDay day;
                TimeSpan time;
                // Sets the day before the time, so that the time setter's write-back check already
                // sees the new day.
                GetDailyExTimeFromSeconds(_firstValue, out day, out time);
                BeginPeriodDay = day;
                SelectedFromDayCapture = day == DailyExPeriodDay.Previous ? Properties.Resources.DailyExTimeSettingsViewModel_OfPreviousDay : Properties.Resources.DailyExTimeSettingsViewModel_OfCurrentDay;
                // Only the TimeOfDay of the picker value carries meaning; today's date is a
                // carrier, and the day lives in BeginPeriodDay.
                BeginPeriodTime = DateTimeHelper.Now.Date + time;
            }
        }

        private int _secondValue;
        public int SecondValue
        {
            get { return _secondValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _secondValue = value;
                RaisePropertyChanged(nameof(SecondValue));
                DailyExPeriodDay day;
                TimeSpan time;
                GetDailyExTimeFromSeconds(_secondValue, out day, out time);
                EndPeriodDay = day;
                SelectedToDayCapture = day == DailyExPeriodDay.Previous ? Properties.Resources.DailyExTimeSettingsViewModel_OfPreviousDay : Properties.Resources.DailyExTimeSettingsViewModel_OfCurrentDay;
                EndPeriodTime = DateTimeHelper.Now.Date + time;
            }
        }

        private int _thirdValue;
        public int ThirdValue
        {
            get { return _thirdValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _thirdValue = value;
                RaisePropertyChanged(nameof(ThirdValue));
                DailyExPeriodDay day;
                TimeSpan time;
                GetDailyExTimeFromSeconds(_thirdValue, out day, out time);
                // The day from the split is dropped; BuildTime always represents a time on the
                // current day.
                BuildTime = DateTimeHelper.Now.Date + time;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSlider()
        {
            MinValue = 0;
            // Two days minus one second, 172799, so 00:00 of a third day can't be reached.
            MaxValue = (int)TimeSpan.FromDays(2).TotalSeconds - 1;
            // 86400 keeps the build slider on the current-day half.
            ThirdValueMin = (int)TimeSpan.FromDays(1).TotalSeconds;
            // Step is 1800 seconds (30 minutes) and TickSize is 10800 seconds (3 hours).
            Step = (int)TimeSpan.FromMinutes(30).TotalSeconds;
            TickSize = (int)TimeSpan.FromHours(3).TotalSeconds;
        }
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DailyExTimeSettingsViewModel"/> class.
        /// </summary>
        /// <param name="context">The context which holds information about a scheduling wizard.</param>
        /// <param name="timeZoneInfos">List of available timezones to show in the UI</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DailyExTimeSettingsViewModel(SchedulerWizardContext context, List<ScoutTimeZoneInfo> timeZoneInfos)
        {
            _context = context;
            AvailableTimeZones = new ObservableCollection<ScoutTimeZoneInfo>(timeZoneInfos);

            var connectionTimeZoneId = ScoutServerConnection.Instance?.CurrentUser?.TimeZoneOlsonId;
            // The zone picker is shown only when editing a task whose stored zone differs from the
            // signed-in user's zone; if the context is null, the ?? false stops evaluation before
            // CustomTimezoneOlsonId is read.
            if ((_context?.IsEditingTask ?? false) &&
                connectionTimeZoneId != _context.CustomTimezoneOlsonId)
            {
                IsTimeZoneVizible = true;
            }

            InitSlider();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called by the view when this page is initialized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnInit()
        {
            // Settings of any other type leave the page untouched.
            var settings = _context?.TimeSettings as SchedulingDailyExPeriodSettings;
            if (settings == null)
                return;

            // Example: a current-day begin at 06:00 gives 21600 + 86400 = 108000; a previous-day
            // begin at 22:00 stays 79200.
            int firstValue = (int)settings.PeriodBeginTime.TotalSeconds;
            if (settings.PeriodBeginDay == DailyExPeriodDay.Today)
                firstValue += (int)TimeSpan.FromDays(1).TotalSeconds;

            int secondValue = (int)settings.PeriodEndTime.TotalSeconds;
            if (settings.PeriodEndDay == DailyExPeriodDay.Today)
                secondValue += (int)TimeSpan.FromDays(1).TotalSeconds;

            int thirdValue = (int)(settings.BuildTime.TotalSeconds + TimeSpan.FromDays(1).TotalSeconds);

            // Each assignment sets a picker property and runs Validate; validity can only become
            // true once all three times are present, and at that transition Validate writes all
            // three slider values again.
            ThirdValue = thirdValue;
            SecondValue = secondValue;
            FirstValue = firstValue;

            // The zone comes from the context's stored id, not from the user's own zone.
            SelectedTimeZone = TimeZoneController.Instance?.GetTimeZoneByOlsonId(_context?.CustomTimezoneOlsonId);
        }

        /// <summary>
        /// Called by the view when the user changes a wizard page. For example, when the next page is being entered.
        /// </summary>
        /// <returns>True if changes on the page are accepted, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ApplyPageChanges()
        {
            // Any missing time refuses the page change, so the context keeps its previous
            // settings.
            if (!(_context?.TimeSettings is SchedulingDailyExPeriodSettings) || BuildTime == null ||
                BeginPeriodTime == null || EndPeriodTime == null)
                return false;

            // Only time-of-day parts are saved; the day information goes separately through
            // BeginPeriodDay and EndPeriodDay.
            var buildTime = BuildTime.Value.TimeOfDay;
            var beginTime = BeginPeriodTime.Value.TimeOfDay;
            var endTime = EndPeriodTime.Value.TimeOfDay;

            var settings = new SchedulingDailyExPeriodSettings(buildTime, beginTime, BeginPeriodDay, endTime,
                EndPeriodDay);

            _context.TimeSettings = settings;
            _context.CustomTimezoneOlsonId = SelectedTimeZone?.OlsonId;
            return true;
        }
        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Splits a slider value of the two-day scale: below 86400 is the previous day, from
        /// 86400 up the current day; the time is the remainder within that day.
        /// </summary>
        private static void GetDailyExTimeFromSeconds(int seconds, out DailyExPeriodDay day, out TimeSpan time)
        {
            // Example: 100000 seconds is 1 day 03:46:40, giving the current day and 03:46:40;
            // 30000 seconds gives the previous day and 08:20.
            var value = TimeSpan.FromSeconds(seconds);
            day = value.Days >= 1 ? DailyExPeriodDay.Today : DailyExPeriodDay.Previous;
            time = value.Add(TimeSpan.FromDays(-value.Days));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Validate()
        {
            var isBuildTimeSet = false;
            var isPeriodTimeSet = false;

            var timeBeginSeconds = 0;
            var timeEndSeconds = 0;
            var timeBuildSeconds = 0;

            // Missing times keep both flags false, and the second message below then replaces the
            // first.
            if (BeginPeriodTime != null && EndPeriodTime != null && BuildTime != null)
            {
                isBuildTimeSet = true;
                var timeBegin = BeginPeriodTime.Value.TimeOfDay;
                // Times are placed on the same two-day scale as the sliders, so that they can be
                // compared.
                if (BeginPeriodDay == DailyExPeriodDay.Today)
                    timeBegin += TimeSpan.FromDays(1);

                var timeEnd = EndPeriodTime.Value.TimeOfDay;
                if (EndPeriodDay == DailyExPeriodDay.Today)
                    timeEnd += TimeSpan.FromDays(1);

                var timeBuild = BuildTime.Value.TimeOfDay + TimeSpan.FromDays(1);

                // Requires begin < end < build. Example: previous day 22:00 (79200), current day
                // 06:00 (108000), build 08:00 (115200) passes; an end at 09:00 (118800) fails.
                if (timeBegin < timeEnd && timeEnd < timeBuild)
                {
                    isPeriodTimeSet = true;

                    timeBeginSeconds = (int)timeBegin.TotalSeconds;
                    timeEndSeconds = (int)timeEnd.TotalSeconds;
                    timeBuildSeconds = (int)timeBuild.TotalSeconds;
                }
            }
            if (!isPeriodTimeSet)
                ErrorText = Resources.DailyExTimeSettingsViewModel_ValidationText;

            if (!isBuildTimeSet)
                ErrorText = Resources.WeeklyExTimeSettingsViewModel_Validate_InputValuesCantBeEmpty;

            // Only a change from invalid to valid pushes values to the sliders; later valid edits
            // rely on each setter's own write-back.
            var wasValid = IsValid;
            IsValid = isBuildTimeSet && isPeriodTimeSet;

            if (!IsValid || wasValid)
                return;

            // Each slider setter sets its picker property again and re-enters Validate, which then
            // finds the page already valid and returns.
            FirstValue = timeBeginSeconds;
            SecondValue = timeEndSeconds;
            ThirdValue = timeBuildSeconds;
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object, or String.Empty if there is no error.
        /// </summary>
        public override string this[string columnName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Supplies the per-property error shown by a bound picker, using the same two-day
                // shift as Validate on nullable DateTime values.
                var beginTime = BeginPeriodTime;
                if (beginTime != null && BeginPeriodDay == DailyExPeriodDay.Today)
                    beginTime += TimeSpan.FromDays(1);

                var endTime = EndPeriodTime;
                if (endTime != null && EndPeriodDay == DailyExPeriodDay.Today)
                    endTime += TimeSpan.FromDays(1);

                var buildTime = BuildTime;
                if (buildTime != null)
                    buildTime += TimeSpan.FromDays(1);

                if (columnName == nameof(BeginPeriodTime))
                {
                    if (beginTime == null)
                        return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;

                    // Against the end time only; the begin picker isn't compared with the build
                    // time.
                    if (endTime != null && !(beginTime < endTime))
                        return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
                }

                if (columnName == nameof(EndPeriodTime))
                {
                    if (endTime == null)
                        return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;

                    if (beginTime != null && buildTime != null)
                    {
                        // The end must lie strictly between begin and build, and it is checked
                        // only when both are present.
                        if (!(endTime > beginTime) || !(endTime < buildTime))
                            return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
                    }
                }

                if (columnName == nameof(BuildTime))
                {
                    if (buildTime == null)
                        return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;

                    // An equal build and end time counts as out of range.
                    if (endTime != null && !(buildTime > endTime))
                        return Resources.DailyExTimeSettingsViewModel_DataTimePicker_OutOfValidRange;
                }
                // Null means no error for this property, and for any property name other than the
                // three times.
                return null;
            }
        }
        #endregion
    }
}
