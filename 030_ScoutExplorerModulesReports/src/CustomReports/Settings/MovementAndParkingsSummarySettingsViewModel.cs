/*
 * Edits the shift settings of a movement-and-parkings summary report, seeded from a DTO and
 * written back into that DTO by GetSettings. Each shift time keeps a validity flag: assigning null
 * marks the field invalid but keeps the last good value hidden behind a null getter. IsValid and
 * the column indexer both read those flags, so the setters raise "IsValid" as well as their own
 * name. A two-item list of time formats is also built, with the first item selected by default.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports.CustomReports;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public class MovementAndParkingsSummarySettingsViewModel : CustomReportSettingsViewModelBase
    {
        private readonly MovementAndParkingsSummarySettingsDto _settingsDto;
        private ObservableCollection<TimeFormatViewModel> _timeFormats;

        public MovementAndParkingsSummarySettingsViewModel(MovementAndParkingsSummarySettingsDto settingsDto)
        {
            // The ShiftBeginTime and ShiftEndTime setters below recompute both flags from the
            // values they receive, so these initial trues hold only until those assignments run.
            _isShiftBeginTimeValid = true;
            _isShiftEndTimeValid = true;

            _settingsDto = settingsDto;
            IsShiftsConsidered = settingsDto.IsShiftsConsidered;
            ShiftBeginTime = settingsDto.ShiftBeginTime;
            ShiftEndTime = settingsDto.ShiftEndTime;

            // The list has two entries, Epoch first and Milliseconds second, so the default
            // selection is the Epoch entry.
            TimeFormats = new ObservableCollection<TimeFormatViewModel>
            {
                new TimeFormatViewModel
                {
                    TimeFormat = TimeFormat.Epoch,
                    Title = Resources.Rmps_TimeFormatWithDay
                },
                new TimeFormatViewModel
                {
                    TimeFormat = TimeFormat.Milliseconds,
                    Title = Resources.Rmps_TimeFormatWithoutDay
                }
            };
            SelectedTimeFormat = TimeFormats.FirstOrDefault();
        }

        /// <summary>
        /// Only shift times that are currently valid are copied. If ShiftEndTime was last set to
        /// null, the DTO keeps whatever end time it already had, while IsShiftsConsidered is always
        /// copied.
        /// </summary>
        public override ICustomReportSettings GetSettings()
        {
            if (ShiftBeginTime.HasValue)
            {
                _settingsDto.ShiftBeginTime = ShiftBeginTime.Value;
            }
            if (ShiftEndTime.HasValue)
            {
                _settingsDto.ShiftEndTime = ShiftEndTime.Value;
            }
            _settingsDto.IsShiftsConsidered = IsShiftsConsidered;
            return _settingsDto;
        }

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

        private bool _isShiftsConsidered;

        public bool IsShiftsConsidered
        {
            get { return _isShiftsConsidered; }
            set
            {
                _isShiftsConsidered = value;
                RaisePropertyChanged("IsShiftsConsidered");
            }
        }

        private TimeSpan? _shiftBeginTime;

        /// <summary>
        /// The getter reports null while the flag is false, even though _shiftBeginTime still holds
        /// the last non-null value.
        /// </summary>
        public TimeSpan? ShiftBeginTime
        {
            get
            {
                if (!_isShiftBeginTimeValid)
                {
                    return null;
                }
                return _shiftBeginTime;
            }
            set
            {
                // A null value clears the flag and leaves the stored time alone. A later non-null
                // value both restores the flag and replaces the time.
                _isShiftBeginTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _shiftBeginTime = value.Value;
                }

                RaisePropertyChanged("ShiftBeginTime");
                // IsValid depends on the flag that this setter just changed, so bindings on it
                // must be told to re-read.
                RaisePropertyChanged("IsValid");
            }
        }

        private TimeSpan? _shiftEndTime;

        /// <summary>
        /// Mirrors ShiftBeginTime, using its own flag and raising its own property name.
        /// </summary>
        public TimeSpan? ShiftEndTime
        {
            get
            {
                if (!_isShiftEndTimeValid)
                {
                    return null;
                }
                return _shiftEndTime;
            }
            set
            {
                _isShiftEndTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _shiftEndTime = value.Value;
                }

                RaisePropertyChanged("ShiftEndTime");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// The two flags are true while the matching shift time holds a value, and false after a
        /// null assignment.
        /// </summary>
        private bool _isShiftBeginTimeValid;
        private bool _isShiftEndTimeValid;

        /// <summary>
        /// Valid only when the base class reports valid and neither shift time has been cleared.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return (base.IsValid && _isShiftBeginTimeValid && _isShiftEndTimeValid);
            }
        }

        /// <summary>
        /// A non-empty error from the base class wins. Otherwise, the shift-time columns get the
        /// shared date-time error while their flag is false, and every other column gets null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = base[columnName];
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }

                if (columnName == "ShiftBeginTime" && !_isShiftBeginTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                if (columnName == "ShiftEndTime" && !_isShiftEndTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                return null;
            }
        }
    }
}
