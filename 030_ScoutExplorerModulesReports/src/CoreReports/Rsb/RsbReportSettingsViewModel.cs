/*
 * Edits Rsb report settings as two bindable values: a time format picked from a fixed two-item
 * list and a minimum break mileage entered in metres. SetSettings loads an RsbReportSettings into
 * these properties, converting kilometres to metres. GetSettings writes them back into a held
 * RsbReportSettings, converting metres to kilometres, and returns the result of Clone on it.
 * Validation covers only the mileage, which must lie between 0 and 1000000 metres. IsValid and the
 * indexer report it to the binding layer, and each mileage assignment raises a validity change.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports.Rsb
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Scout.Explorer.Modules.Reports.Properties;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.CoreReports;
    using Scout.Plugins.Core.CoreReports.Rsb;
    using Scout.Plugins.Core.Reports.Settings;

    public class RsbReportSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        private readonly RsbReportSettings _settings;
        private DialogIcon _icon;
        private ObservableCollection<TimeFormatViewModel> _timeFormats;
        private TimeFormatViewModel _selectedTimeFormat;
        private double? _minBreakMileageM;

        public RsbReportSettingsViewModel()
        {
            // These defaults stay in the returned settings until overwritten; for example, if the
            // mileage never becomes valid, GetSettings keeps 0.5 km.
            _settings = new RsbReportSettings
                            {
                                MinBreakMileageKm = 0.5,
                                TimeFormat = TimeFormat.DaysHoursMinutesSeconds
                            };
            
            TimeFormats = new ObservableCollection<TimeFormatViewModel>
            {
                new TimeFormatViewModel
                {
                    TimeFormat = TimeFormat.DaysHoursMinutesSeconds,
                    Title = Resources.Rsb_TimeFormatWithDay
                },
                new TimeFormatViewModel
                {
                    TimeFormat = TimeFormat.HoursMinutesSeconds,
                    Title = Resources.Rsb_TimeFormatWithoutDay
                }
            };

            // Selects the with-day format first. _minBreakMileageM stays null, so IsValid is false
            // until SetSettings or the view assigns a mileage.
            SelectedTimeFormat = _timeFormats.FirstOrDefault();            
        }

        public DialogIcon Icon
        {
            get
            {
                return _icon;
            }

            set 
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        #region Time format
        public ObservableCollection<TimeFormatViewModel> TimeFormats
        {
            get
            {
                return _timeFormats;
            }

            set
            {
                _timeFormats = value;
                RaisePropertyChanged("TimeFormats");
            }
        }

        public TimeFormatViewModel SelectedTimeFormat
        {
            get
            {
                return _selectedTimeFormat;
            }

            set
            {
                _selectedTimeFormat = value;
                RaisePropertyChanged("SelectedTimeFormat");
            }
        }
        #endregion

        #region MinBreakMileageM
        public double? MinBreakMileageM
        {
            get
            {
                return _minBreakMileageM;
            }

            set
            {
                // A null assignment keeps the previous value and leaves IsChanged alone, yet the
                // property change and the validity change are still raised so the view re-reads
                // the field.
                if (value != null)
                {
                    _minBreakMileageM = value;
                    IsChanged = true;
                }

                RaisePropertyChanged("MinBreakMileageM");
                Invalidate();
            }
        }

        public double MinBreakMileageMinValue
        {
            get
            {
                return 0;
            }
        }

        public double MinBreakMileageMaxValue
        {
            get
            {
                return 1000000;
            }
        }

        /// <summary>
        /// Null counts as invalid; the bounds are inclusive, so both 0 and 1000000 pass.
        /// </summary>
        public bool MinBreakMileageIsValid
        {
            get
            {
                var value = _minBreakMileageM;
                if (value == null)
                {
                    return false;
                }

                return value >= MinBreakMileageMinValue && value <= MinBreakMileageMaxValue;
            }
        }

        public string MinBreakMileageInvalidText
        {
            get
            {
                // Returns null for a valid value. For example, null gives the empty-value message
                // followed by [0; 1000000], and -5 gives the too-small message followed by 0.
                var value = _minBreakMileageM;
                if (value == null)
                {
                    return string.Format(
                        "{0} [{1}; {2}]",
                        Resources.RsbReportSettingsViewModel_MinBreakMileageIsEmpty,
                        MinBreakMileageMinValue,
                        MinBreakMileageMaxValue);
                }

                if (value < MinBreakMileageMinValue)
                {
                    return string.Format("{0} {1}",
                        Resources.RsbReportSettingsViewModel_MinBreakMileageIsSmall,
                        MinBreakMileageMinValue);
                }

                if (value > MinBreakMileageMaxValue)
                {
                    return string.Format(
                        "{0} {1}",
                        Resources.RsbReportSettingsViewModel_MinBreakMileageIsLarge,
                        MinBreakMileageMaxValue);
                }

                return null;
            }
        }
        #endregion
        
        public IReportSettings GetSettings()
        {
            // Reads SelectedTimeFormat directly, so a selection is needed here; the constructor
            // starts with the first list entry.
            _settings.TimeFormat = SelectedTimeFormat.TimeFormat;
            
            if (MinBreakMileageIsValid && _minBreakMileageM.HasValue)
            {
                // Converts metres to kilometres, so 500 becomes 0.5. An invalid or empty entry
                // leaves the last stored kilometre value in place.
                _settings.MinBreakMileageKm = _minBreakMileageM.Value / 1000;
            }

            return _settings.Clone();
        }

        public void SetSettings(IReportSettings reportSettings)
        {
            var rsbReportSettings = reportSettings as RsbReportSettings;
            if (rsbReportSettings == null)
            {
                return;
            }
  
            // Converts kilometres to metres, so 0.5 becomes 500. Going through the setter also
            // marks the model as changed and raises the validity change.
            MinBreakMileageM = rsbReportSettings.MinBreakMileageKm * 1000;

            // Unknown has no entry in the list, so it is shown as the with-day format.
            var engineHoursFormat = rsbReportSettings.TimeFormat == TimeFormat.Unknown
                ? TimeFormat.DaysHoursMinutesSeconds
                : rsbReportSettings.TimeFormat;
            
            // Picks the list entry whose format matches; a format with no entry leaves the
            // selection null.
            SelectedTimeFormat = TimeFormats.FirstOrDefault(x => x.TimeFormat == engineHoursFormat);
        }

        private void Invalidate()
        {
            RaiseIsValidChanged();
        }

        public override bool IsValid
        {
            get
            {
                return MinBreakMileageIsValid;
            }
        }
        
        /// <summary>
        /// Performs no checks against the request and returns straight away.
        /// </summary>
        public void ValidateSettings(ReportRequestInfo reportRequest)
        {
        }

        /// <summary>
        /// Supplies per-property error text for binding. A null property name is handled like
        /// MinBreakMileageM, and only that property can produce an error; otherwise the empty
        /// string signals no error.
        /// </summary>
        public override string this[string propertyName]
        {
            get
            {
                if (propertyName == "MinBreakMileageM" 
                    || propertyName == null)
                {
                    if (!MinBreakMileageIsValid)
                    {
                        return MinBreakMileageInvalidText;
                    }
                }

                return string.Empty;
            }
        }
    }
}
