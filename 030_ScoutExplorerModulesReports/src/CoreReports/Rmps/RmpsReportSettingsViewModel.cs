using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.CoreReports.Rmps;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmps
{
    /// <summary>
    /// The view model for the RMPS report settings view.
    /// </summary>
    public class RmpsReportSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        private readonly RmpsReportSettings _settings;
        private ObservableCollection<TimeFormatViewModel> _timeFormats;
        private TimeFormatViewModel _selectedTimeFormat;
        private DialogIcon _icon;
        private bool _isShiftsConsidered;
        private TimeSpan? _shiftBeginTime;
        private bool _isShiftBeginTimeValid;
        private TimeSpan? _shiftEndTime;
        private bool _isShiftEndTimeValid;

        /// <summary>
        /// Initializes a new instance of the <see cref="RmpsReportSettingsViewModel"/> class.
        /// </summary>
        public RmpsReportSettingsViewModel()
        {
            _isShiftBeginTimeValid = true;
            _isShiftEndTimeValid = true;

            _settings = new RmpsReportSettings();

            // Defaults to a 07:00 to 20:00 shift until SetSettings supplies other values.
            ShiftBeginTime = new TimeSpan(7, 0, 0);
            ShiftEndTime = new TimeSpan(20, 0, 0);

            TimeFormats = new ObservableCollection<TimeFormatViewModel>()
            {
                new TimeFormatViewModel()
                {
                    TimeFormat = TimeFormat.DaysHoursMinutesSeconds,
                    Title = Resources.Rmps_TimeFormatWithDay
                },
                new TimeFormatViewModel()
                {
                    TimeFormat = TimeFormat.HoursMinutesSeconds,
                    Title = Resources.Rmps_TimeFormatWithoutDay
                }
            };

            // Selects "with day" first; GetSettings reads SelectedTimeFormat without a null check,
            // so a selection must stay set.
            SelectedTimeFormat = TimeFormats.FirstOrDefault();
        }

        /// <summary>
        /// Gets or sets the TimeFormats.
        /// </summary>
        public ObservableCollection<TimeFormatViewModel> TimeFormats
        {
            get { return _timeFormats; }
            set
            {
                _timeFormats = value;
                RaisePropertyChanged("TimeFormats");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedTimeFormat.
        /// </summary>
        public TimeFormatViewModel SelectedTimeFormat
        {
            get { return _selectedTimeFormat; }
            set
            {
                _selectedTimeFormat = value;
                RaisePropertyChanged("SelectedTimeFormat");
            }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        public DialogIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether shifts are considered during the report generation.
        /// </summary>
        public bool IsShiftsConsidered
        {
            get { return _isShiftsConsidered; }
            set
            {
                _isShiftsConsidered = value;
                RaisePropertyChanged("IsShiftsConsidered");
            }
        }

        /// <summary>
        /// Gets or sets the shift begin time.
        /// </summary>
        public TimeSpan? ShiftBeginTime
        {
            get
            {
                if (!_isShiftBeginTimeValid)
                    return null;

                return _shiftBeginTime;
            }

            set
            {
                // A null value marks the time as invalid but keeps the last good value, so the
                // getter returns null while the field still holds the old time.
                _isShiftBeginTimeValid = value.HasValue;
                if (value.HasValue)
                    _shiftBeginTime = value.Value;

                RaisePropertyChanged("ShiftBeginTime");
                // "Item[]" tells the binding to re-read the indexer, so the error text updates
                // with the value.
                RaisePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets or sets the shift end time.
        /// </summary>
        public TimeSpan? ShiftEndTime
        {
            get
            {
                if (!_isShiftEndTimeValid)
                    return null;

                return _shiftEndTime;
            }

            set
            {
                _isShiftEndTimeValid = value.HasValue;
                if (value.HasValue)
                    _shiftEndTime = value.Value;

                RaisePropertyChanged("ShiftEndTime");
                RaisePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the view model is valid, i.e. will compute a valid result.
        /// </summary>
        public override bool IsValid
        {
            // Either shift time being unset makes the whole settings view invalid.
            get { return base.IsValid && _isShiftBeginTimeValid && _isShiftEndTimeValid; }
        }

        /// <summary>
        /// Gets the report settings.
        /// </summary>
        /// <returns>The report settings.</returns>
        public IReportSettings GetSettings()
        {
            // When a shift time is invalid, the value last written into _settings is kept instead
            // of being cleared.
            if (ShiftBeginTime != null)
                _settings.ShiftBeginTime = ShiftBeginTime.Value;

            if (ShiftEndTime != null)
                _settings.ShiftEndTime = ShiftEndTime.Value;

            _settings.IsShiftsConsidered = IsShiftsConsidered;
            _settings.TimeFormat = SelectedTimeFormat.TimeFormat;

            // A clone is returned so the report does not share the instance this view model keeps
            // changing.
            return _settings.Clone();
        }

        /// <summary>
        /// Sets the report settings that will be used when re-generating a report.
        /// </summary>
        /// <param name="reportSettings">The report settings.</param>
        public void SetSettings(IReportSettings reportSettings)
        {
            var rmpsRs = reportSettings as RmpsReportSettings;
            if (rmpsRs == null)
            {
                return;
            }

            IsShiftsConsidered = rmpsRs.IsShiftsConsidered;
            ShiftBeginTime = rmpsRs.ShiftBeginTime;
            ShiftEndTime = rmpsRs.ShiftEndTime;

            // Unknown is shown as "with day", the same as the default.
            var timeFormat = rmpsRs.TimeFormat == TimeFormat.Unknown ? TimeFormat.DaysHoursMinutesSeconds : rmpsRs.TimeFormat;

            // If the stored format matches no entry, SelectedTimeFormat becomes null.
            SelectedTimeFormat = TimeFormats.FirstOrDefault(x => x.TimeFormat == timeFormat);
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>The error message if any.</returns>
        public override string this[string columnName]
        {
            get
            {
                // Errors from the base class come first; shift errors show only when the base
                // reports none.
                string result = base[columnName];
                if (!String.IsNullOrEmpty(result))
                    return result;

                if (columnName == "ShiftBeginTime" && !_isShiftBeginTimeValid)
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;

                if (columnName == "ShiftEndTime" && !_isShiftEndTimeValid)
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;

                return null;
            }
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <param name="reportRequest">The report request.</param>
        public void ValidateSettings(ReportRequestInfo reportRequest)
        {
        }
    }
}
