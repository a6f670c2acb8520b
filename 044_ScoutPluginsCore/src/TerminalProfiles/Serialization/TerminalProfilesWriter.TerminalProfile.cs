/*
 * Turns a terminal profile into XML text and writes a profile to the network stream as profile id,
 * terminal id and that text. SerializeProfile builds a TerminalProfile root with an IsDefault
 * attribute and FilterOptions, FuelSpentRates and Sensors elements, each holding that part's own
 * Serialize output. The reader's DeserializeProfile looks for these same names.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesWriter
    {
        /// <summary>
        /// Сериализовать данные профиля.
        /// </summary>
        public string SerializeProfile(TerminalProfileDto profile)
        {
            try
            {
                // A null profile yields null text.
                if (profile == null)
                {
                    return null;
                }

                var document = new XDocument();

                // Корневой элемент.
                var root = new XElement("TerminalProfile");
                // Convert.ToString on a bool writes "True" or "False", which bool.TryParse on the
                // reading side accepts.
                root.Add(new XAttribute("IsDefault", Convert.ToString(profile.IsDefault)));
                document.Add(root);

                var filterOptions = profile.FilterOptions;
                var fuelConsumptionRates = profile.FuelConsumptionRates;
                var sensorCollection = profile.SensorsSettings;

                // Установка дефолтных значений.
                if (filterOptions == null)
                {
                    // Null parts are replaced with fresh defaults so all three elements are always
                    // written. A default sensor collection is built on the filter options chosen
                    // here, which may itself be the substituted default.
                    filterOptions = new NavigationValidationOptions();
                }

                if (fuelConsumptionRates == null)
                {
                    fuelConsumptionRates = new Fuel.FuelConsumptionRates();
                }

                if (sensorCollection == null)
                {
                    sensorCollection = new Sensors.Base.SensorCollection(filterOptions);
                }
                
                // Фильтр навигации.
                root.Add(new XElement
                    (
                        "FilterOptions", 
                        filterOptions.Serialize()
                    ));

                // Расход топлива.
                root.Add(new XElement
                    (
                        "FuelSpentRates", 
                        fuelConsumptionRates.Serialize()
                    ));

                // Датчики.
                root.Add(new XElement
                    (
                        "Sensors", 
                        sensorCollection.Serialize()
                    ));

                // ProfileId and TerminalId are left out of the XML; they travel on the stream next
                // to it.
                return document.ToString();
            }
            catch (Exception ex)
            {
                // A failure in any part's Serialize surfaces as SerializationException wrapping
                // the original.
                throw new SerializationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Сериализовать данные профиля управления терминалом(передаётся по сети).
        /// </summary>
        private void WriteTerminalProfileDto(SerializationStream stream, TerminalProfileDto profile)
        {
            stream.Write(profile.ProfileId);
            stream.Write(profile.TerminalId);
            var configurationData = SerializeProfile(profile);
            stream.Write(configurationData);
        }
    }
}
