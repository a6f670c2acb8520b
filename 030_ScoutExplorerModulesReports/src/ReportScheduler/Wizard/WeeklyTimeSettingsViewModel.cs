/*
 * Holds the weekly schedule choice, a day of the week and a time of day, for one page of the
 * scheduler wizard. OnInit copies both from the shared wizard context's time settings into
 * bindable properties, and ApplyPageChanges writes them back to that same settings object. Both
 * act only when those time settings are weekly settings. Otherwise OnInit leaves BuildTime null
 * and BuildDayOfWeek at Sunday, the enum default, and ApplyPageChanges returns false.
 */
using System;
using System.Collections.Generic;
using Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class WeeklyTimeSettingsViewModel : WizardPageViewModelBase
    {
        private DateTime? _buildTime;
        private DayOfWeek _buildDayOfWeek;
        private readonly List<DayOfWeekItem> _daysOfWeek;
        private readonly SchedulerWizardContext _context;



        public DateTime? BuildTime
        {
            get { return _buildTime; }
            set
            {
                // Skipping equal values avoids raising a change notification when binding writes
                // back the value it already holds.
                if (_buildTime == value)
                    return;
                _buildTime = value;
                RaisePropertyChanged("BuildTime");
            }
        }

        public DayOfWeek BuildDayOfWeek
        {
            get { return _buildDayOfWeek; }
            set
            {
                if (_buildDayOfWeek == value)
                    return;
                _buildDayOfWeek = value;
                RaisePropertyChanged("BuildDayOfWeek");
            }
        }

        public List<DayOfWeekItem> DaysOfWeek
        {
            get { return _daysOfWeek; }
        }

        public WeeklyTimeSettingsViewModel(SchedulerWizardContext context)
            : base()
        {
            // The list is built once and ordered Monday to Sunday, so a picker bound to DaysOfWeek
            // shows Monday first even though Sunday is zero in the DayOfWeek enum.
            _daysOfWeek = new List<DayOfWeekItem>
            {
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Monday, DayOfWeekValue = DayOfWeek.Monday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Tuesday, DayOfWeekValue= DayOfWeek.Tuesday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Wednesday, DayOfWeekValue= DayOfWeek.Wednesday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Thursday, DayOfWeekValue= DayOfWeek.Thursday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Friday, DayOfWeekValue= DayOfWeek.Friday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Saturday, DayOfWeekValue= DayOfWeek.Saturday},
                new DayOfWeekItem(){DayOfWeekName = Properties.Resources.TimeSettingsViewModel_Sunday, DayOfWeekValue= DayOfWeek.Sunday},
            };
            _context = context;
        }



        public override sealed void OnInit()
        {
            var settings = _context.TimeSettings as SchedulingWeeklyPeriodSettings;
            if (settings == null)
                return;

            // The stored setting is only a time of day. Adding it to today's date gives the time
            // picker a full DateTime, so a stored 03:00 becomes today at 03:00. Only its TimeOfDay
            // is read back when applying.
            BuildTime = DateTimeHelper.Now.Date.Add(settings.BuildTime);
            BuildDayOfWeek = settings.BuildDay;
        }

        public override sealed bool ApplyPageChanges()
        {
            var settings = _context.TimeSettings as SchedulingWeeklyPeriodSettings;
            if (settings == null)
                return false;

            // An empty time picker falls back to 03:00, so the weekly settings always receive a
            // build time.
            TimeSpan buildTime = BuildTime == null ? new TimeSpan(3, 0, 0) : BuildTime.Value.TimeOfDay;

            settings.BuildTime = buildTime;
            settings.BuildDay = BuildDayOfWeek;

            return true;
        }
    }
}
