/*
 * Backs the Rmp settings view by offering two time formats, with and without days, and converting
 * the choice to and from RmpReportSettings. The first entry, days-hours-minutes-seconds, is
 * selected at construction. GetSettings writes the selection into one held settings object and
 * returns a clone of it. SetSettings maps Unknown to the days format before selecting. Anything
 * other than RmpReportSettings is ignored.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.CoreReports.Rmp;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmp
{
    public class RmpReportSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        /// <summary>
        /// Reused by every GetSettings call, and only a clone of it is handed out.
        /// </summary>
        private readonly RmpReportSettings _settings;

        private ObservableCollection<TimeFormatViewModel> _timeFormats;
        public ObservableCollection<TimeFormatViewModel> TimeFormats
        {
            get { return _timeFormats; }
            set
            {
                _timeFormats = value;
                RaisePropertyChanged("TimeFormats");
            }
        }

        private TimeFormatViewModel _selectedTimeFormat;
        public TimeFormatViewModel SelectedTimeFormat
        {
            get { return _selectedTimeFormat; }
            set
            {
                _selectedTimeFormat = value;
                RaisePropertyChanged("SelectedTimeFormat");
            }
        }

        private DialogIcon _icon;
        public DialogIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        public RmpReportSettingsViewModel()
        {
            _settings = new RmpReportSettings();

            TimeFormats = new ObservableCollection<TimeFormatViewModel>()
            {
                new TimeFormatViewModel()
                {
                    TimeFormat = TimeFormat.DaysHoursMinutesSeconds,
                    Title = Resources.Rmp_TimeFormatWithDay
                },
                new TimeFormatViewModel()
                {
                    TimeFormat = TimeFormat.HoursMinutesSeconds,
                    Title = Resources.Rmp_TimeFormatWithoutDay
                }
            };

            // With both entries just added, this always picks the days-hours-minutes-seconds
            // format.
            SelectedTimeFormat = TimeFormats.FirstOrDefault();
        }

        public IReportSettings GetSettings()
        {
            // SelectedTimeFormat must be non-null here, and it is at construction.
            _settings.TimeFormat = SelectedTimeFormat.TimeFormat;
            return _settings.Clone();
        }

        public void SetSettings(IReportSettings reportSettings)
        {
            // Settings of any other type leave the current selection untouched.
            if(!(reportSettings is RmpReportSettings settings))
                return;

            // Unknown is shown as the with-date format; a value absent from the list leaves
            // SelectedTimeFormat null, which GetSettings would then dereference.
            var timeFormat = settings.TimeFormat == TimeFormat.Unknown ? TimeFormat.DaysHoursMinutesSeconds : settings.TimeFormat;
            SelectedTimeFormat = TimeFormats.FirstOrDefault(x => x.TimeFormat == timeFormat);
        }

        /// <summary>
        /// No checks are made, so validity is never changed from here.
        /// </summary>
        public void ValidateSettings(ReportRequestInfo reportRequest)
        {}

        /// <summary>
        /// Explicit interface event that forwards subscriptions to the base ViewModelBase event, so
        /// interface subscribers receive the base class's validity notifications.
        /// </summary>
        event System.EventHandler IReportSettingsViewModel.IsValidChanged
        {
            add { base.IsValidChanged += value; }
            remove { base.IsValidChanged -= value; }
        }
    }
}
