/*
 * Holds one terminal profile: the default flag, the profile and terminal ids, navigation filter
 * options, fuel consumption rates and sensor settings.
 */
using System.Diagnostics.CodeAnalysis;
using Scout.Plugins.Core.Fuel;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.TerminalProfiles
{
    /// <summary>
    /// Профиль управления настройками терминалов.
    /// </summary>
    public class TerminalProfileDto
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public TerminalProfileDto()
        {
            // The constructor fills every part, so a new profile starts with no null members. The
            // sensor collection is handed this same FilterOptions object.
            FilterOptions = new NavigationValidationOptions();
            FuelConsumptionRates = new FuelConsumptionRates();
            SensorsSettings = new SensorCollection(FilterOptions);
        }


        public bool IsDefault { get; set; }

        public int ProfileId { get; set; }

        public int TerminalId { get; set; }

        public NavigationValidationOptions FilterOptions { get; set; }

        public FuelConsumptionRates FuelConsumptionRates { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Стандартная модель отправки данных в веб-клиент.")]
        public SensorCollection SensorsSettings { get; set; }
    }
}
