/*
 * Edits the fuel event type of a fuel/defuel settings DTO, copying it in on construction and
 * writing it back to the same DTO when settings are requested.
 */
using Scout.Plugins.Core.Reports.CustomReports;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public class FuelDefuelSettingsViewModel : CustomReportSettingsViewModelBase
    {
        private readonly FuelDefuelSettingsDto _settingsDto;
        private string _fuelEventType;

        public string Title { get; set; }

        public FuelDefuelSettingsViewModel(FuelDefuelSettingsDto settingsDto)
        {
            _settingsDto = settingsDto;
            FuelEventType = _settingsDto.FuelEventType;
            Title = "Fuel/Defuel";
        }

        public string FuelEventType
        {
            get { return _fuelEventType; }
            set
            {
                if (_fuelEventType == value) return;
                _fuelEventType = value;
                RaisePropertyChanged(nameof(FuelEventType));
            }
        }

        public override ICustomReportSettings GetSettings()
        {
            // Mutates and returns the DTO given to the constructor rather than a copy.
            _settingsDto.FuelEventType = FuelEventType;
            return _settingsDto;
        }

        public override string this[string columnName]
        {
            get
            {
                string errorMessage = null;
                // Only FuelEventType is checked: null or empty yields the message, and since
                // IsValid is set on every lookup, querying any other column name sets it to true.
                if (columnName == nameof(FuelEventType) && string.IsNullOrEmpty(FuelEventType))
                {
                    errorMessage = "First value must be provided";
                }

                IsValid = string.IsNullOrEmpty(errorMessage);
                return errorMessage;
            }
        }
    }
}
