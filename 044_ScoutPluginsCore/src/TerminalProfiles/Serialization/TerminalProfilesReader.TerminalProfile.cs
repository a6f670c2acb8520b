/*
 * Rebuilds a terminal profile from its XML text and reads a profile from the network stream as two
 * ints followed by that text. DeserializeProfile expects a TerminalProfile root with an IsDefault
 * attribute and optional FilterOptions, FuelSpentRates and Sensors elements. It passes the text of
 * each element to that part's own Deserialize and keeps defaults for missing elements.
 * ReadTerminalProfileDto then fills in the profile and terminal ids, which the XML does not hold.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesReader
    {
        /// <summary>
        /// Десериализовать данные профиля.
        /// </summary>
        public TerminalProfileDto DeserializeProfile(string data)
        {
            // Null text yields null, and so does XML whose root element is not named
            // TerminalProfile.
            if (data == null)
            {
                return null;
            }

            try
            {
                var document = XDocument.Parse(data);
                var root = document.Element("TerminalProfile");
                if (root == null)
                {
                    return null;
                }

                // Флаг, зщначит является ли профиль дефолтным.
                var isDefaultAttribute = root.Attribute("IsDefault");
                bool isDefault;
                // A missing or unparseable attribute counts as false. bool.TryParse ignores case,
                // so the "True" or "False" text written by Convert.ToString reads back correctly.
                if (isDefaultAttribute == null || !bool.TryParse(isDefaultAttribute.Value, out isDefault))
                {
                    isDefault = false;
                }

                // Фильтр навигации.
                var navigationFilter = new NavigationValidationOptions();
                var navigationFilterElement = root.Element("FilterOptions");
                if (navigationFilterElement != null)
                {
                    navigationFilter.Deserialize(navigationFilterElement.Value);
                }

                // Расход топлива.
                var fuelConsumptionRates = new Fuel.FuelConsumptionRates();
                var fuelConsumptionRatesElement = root.Element("FuelSpentRates");
                if (fuelConsumptionRatesElement != null)
                {
                    fuelConsumptionRates.Deserialize(fuelConsumptionRatesElement.Value);
                }

                // Датчики.
                var sensorCollection = new Sensors.Base.SensorCollection(navigationFilter);
                var sensorCollectionElement = root.Element("Sensors");
                if (sensorCollectionElement != null)
                {
                    sensorCollection.Deserialize(sensorCollectionElement.Value);
                }

                // The sensor collection was given the same filter options object that was
                // deserialized above, so the returned profile and its sensors share one instance.
                return new TerminalProfileDto
                {
                    IsDefault = isDefault,
                    FilterOptions = navigationFilter,
                    FuelConsumptionRates = fuelConsumptionRates,
                    SensorsSettings = sensorCollection,
                };
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML from XDocument.Parse, is rethrown as
                // SerializationException with the original kept as the inner exception.
                throw new SerializationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Десериализовать данные профиля управления терминалом(передаётся по сети).
        /// </summary>
        private TerminalProfileDto ReadTerminalProfileDto(DeserializationStream stream)
        {
            // The wire order is profile id, terminal id, XML text, matching
            // WriteTerminalProfileDto.
            var profileId = stream.ReadInt32();
            var terminalId = stream.ReadInt32();
            var configurationData = stream.ReadString();
            var profile = DeserializeProfile(configurationData);
            profile.ProfileId = profileId;
            profile.TerminalId = terminalId;

            return profile;
        }
    }
}
