/* filepath: Modules/Reports/ReportScheduler/Wizard/Views/MonthlyTimeSettingsViewModel.cs */
using System;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>Кастомная страница виджета визарда: настройка ежемесячного периода построения.</summary>
    public class MonthlyTimeSettingsViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Shared wizard context; OnInit and ApplyPageChanges do their work only when its
        /// TimeSettings holds monthly settings.
        /// </summary>
        private readonly SchedulerWizardContext _context;

        private DateTime? _buildTime;
        /// <summary>Время построения отчета.</summary>
        public DateTime? BuildTime
        {
            get { return _buildTime; }
            set
            {
                DateTime? val = value;
                if (_buildTime == val)
                    return;
                _buildTime = value;
                RaisePropertyChanged("BuildTime");
            }
        }

        /// <summary>Максимальное значение дня в месяце.</summary>
        public int BuildDayMaxValue
        {
            // Depends on today's date, not on any stored month: in a 30-day month it returns 30,
            // so a day of 31 is clamped to 30.
            get
            {
                DateTime nowDateTime = DateTimeHelper.Now.Date;
                return DateTime.DaysInMonth(nowDateTime.Year, nowDateTime.Month);
            }
        }
        /// <summary>Минимальное значение дня в месяце.</summary>
        public int BuildDayMinValue
        {
            get { return 1; }
        }

        private int _buildDay;
        /// <summary>День месяца построения отчета.</summary>
        public int BuildDay
        {
            get { return _buildDay; }
            // Clamps into the range from BuildDayMinValue to BuildDayMaxValue before comparing, so
            // in February of a non-leap year setting 31 stores 28. The field starts at 0 until it
            // is first set.
            set
            {
                if (value > BuildDayMaxValue)
                    value = BuildDayMaxValue;
                if (value < BuildDayMinValue)
                    value = BuildDayMinValue;
                if (_buildDay == value)
                    return;
                _buildDay = value;

                RaisePropertyChanged("BuildDay");
            }
        }

        public MonthlyTimeSettingsViewModel(SchedulerWizardContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Does nothing unless TimeSettings is monthly. The stored time of day is placed on today's
        /// date so the view can bind a DateTime; for example 02:30 becomes today at 02:30. The
        /// stored day goes through the clamping setter.
        /// </summary>
        public override sealed void OnInit()
        {
            SchedulingMonthlyPeriodSettings settings = _context.TimeSettings as SchedulingMonthlyPeriodSettings;
            if (settings == null)
                return;

            BuildTime = DateTimeHelper.Now.Date.Add(settings.BuildTime);
            BuildDay = settings.BuildDay;
        }

        /// <summary>Сохранение данных страницы визарда в визарде.</summary>
        public override sealed bool ApplyPageChanges()
        {
            // Returns false and leaves the context unchanged when TimeSettings is not monthly.
            SchedulingMonthlyPeriodSettings settings = _context.TimeSettings as SchedulingMonthlyPeriodSettings;
            if (settings == null)
                return false;

            // Only the time of day is kept, and an empty BuildTime is saved as 03:00.
            TimeSpan time = !BuildTime.HasValue ? new TimeSpan(3, 0, 0) : BuildTime.Value.TimeOfDay;
            settings.BuildTime = time;
            settings.BuildDay = BuildDay;
            return true;
        }
    }
}
