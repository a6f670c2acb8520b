/*
 * Edits the daily build time held in the scheduler wizard's shared time settings, presenting it as
 * a full date-time for the picker. OnInit copies the stored time of day onto today's date, and
 * ApplyPageChanges writes back only the time of day. Both methods do nothing unless the context's
 * settings are daily ones.
 */
using System;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Wizard page view model.
    /// </summary>
    public class DailyTimeSettingsViewModel : WizardPageViewModelBase
    {
        private readonly SchedulerWizardContext _context;
        private DateTime? _buildTime;

        public DateTime? BuildTime
        {
            get
            {
                return _buildTime;
            }
            set
            {
                // Equal values return early, so no change notification is raised.
                if (_buildTime == value)
                {
                    return;
                }

                _buildTime = value;
                RaisePropertyChanged("BuildTime");
            }
        }

        /// <summary>
        /// Creates wizard page view model.
        /// </summary>
        /// <param name="context">Wizard context.</param>
        public DailyTimeSettingsViewModel(SchedulerWizardContext context)
            : base()
        {
            _context = context;
        }

        /// <summary>
        /// Executes after sub page is initialized.
        /// </summary>
        public sealed override void OnInit()
        {
            var settings = _context.TimeSettings as SchedulingDailyPeriodSettings;
            if (settings == null)
            {
                return;
            }

            var now = DateTimeHelper.Now.Date;
            // Today's date only carries the time for the picker; for example, a stored 07:30
            // becomes today at 07:30.
            BuildTime = now.Add(settings.BuildTime);
        }

        public sealed override bool ApplyPageChanges()
        {
            var settings = _context.TimeSettings as SchedulingDailyPeriodSettings;
            if (settings == null)
            {
                // Returning false reports that nothing was applied because the settings are not
                // daily ones.
                return false;
            }

            // With no time picked, the build time falls back to 03:00; otherwise only the time of
            // day is kept and the date part is dropped.
            var timeOfDay = !BuildTime.HasValue ? new TimeSpan(3, 0, 0) : BuildTime.Value.TimeOfDay;
            settings.BuildTime = timeOfDay;
            return true;
        }
    }
}
