/*
 * Reads the satellite count straight from a device record's navigation data, not through a wrapped
 * sensor. An optional validator can reject the navigation fix, in which case no value is reported.
 * GetValue and GetRawValue return the same result.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SateliteCount
{
    public class SateliteCountSensor : Sensor<double>
    {
        #region Public methods

        public NavigationValidator NavigationValidator { get; set; }

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.SateliteCount; }
        }

        public override double? GetValue(IDeviceData data)
        {
            return GetRawValue(data);
        }

        /// <summary>
        /// Returns null for a null record, for missing navigation, or when a set validator rejects
        /// the fix. With no validator every present fix counts.
        /// </summary>
        public override double? GetRawValue(IDeviceData data)
        {
            if (data != null
                && data.Navigation != null)
            {
                if (NavigationValidator != null)
                {
                    if (!NavigationValidator.ValidateNavigation(data.Navigation.Value))
                    {
                        return null;
                    }
                }

                return data.Navigation.Value.SatellitesCount;
            }

            return null;
        }

        /// <summary>
        /// Static helper that reads a stored SensorValue as a nullable double.
        /// </summary>
        public static double? GetValue(SensorValue value)
        {
            return Sensor<double>.GetValue<double>(value);
        }

        #endregion Public methods
    }
}
