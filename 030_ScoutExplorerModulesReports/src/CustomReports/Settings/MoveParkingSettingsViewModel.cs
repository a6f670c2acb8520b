/*
 * Holds the caption typed above the map for a move-and-parking custom report, and validates it
 * through the base class's column indexer. GetSettings returns the DTO passed to the constructor,
 * unchanged.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Reports.CustomReports;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public class MoveParkingSettingsViewModel : CustomReportSettingsViewModelBase
    {
        private readonly MoveParkingSettingsDto _settingsDto;
        private string _description;

        public string Title { get; set; }

        public string Description
        {
            get { return _description; }
            set
            {
                // Returning early on an equal value means bindings are notified only when the text
                // really changes.
                if (_description == value)
                {
                    return;
                }
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public MoveParkingSettingsViewModel(MoveParkingSettingsDto settingsDto)
        {
            _settingsDto = settingsDto;
            Title = "Подпись над картой";
        }

        /// <summary>
        /// Returns the same DTO instance that was injected, with no fields copied into it here.
        /// </summary>
        public override ICustomReportSettings GetSettings()
        {
            return _settingsDto;
        }

        /// <summary>
        /// Only the "Description" column is checked: empty or null text gets the shared empty-field
        /// message, and text shorter than 5 characters gets the length message. For example, "abcd"
        /// (length 4) fails and "abcde" passes. IsValid is reassigned on every query, so asking
        /// about any other column sets it back to true.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "Description")
                {
                    if (string.IsNullOrEmpty(Description))
                    {
                        result = Resources.Validation_EmptyFieldError;
                    }
                    else if (Description.Length < 5)
                    {
                        result = "Подпись должна содержать 5 и более символов.";
                    }
                }

                IsValid = string.IsNullOrEmpty(result);
                return result;
            }
        }
    }
}
