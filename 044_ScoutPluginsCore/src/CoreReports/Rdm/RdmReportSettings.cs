/*
 * Holds the Rdm sensor choices as a map from a byte slot to a sensor definition, with a Clone that
 * copies every entry.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportSettings : IReportSettings
    {
        /// <summary>
        /// Six slots, the same count as the Sensor0 to Sensor5 fields of a device message.
        /// </summary>
        public const byte SensorsQuantity = 6;

        public Dictionary<byte, RdmReportSensorDefinition> SensorDefinitions
        {
            get { return _sensorDefinitions; }
            set { _sensorDefinitions = value; }
        }

        private Dictionary<byte, RdmReportSensorDefinition> _sensorDefinitions = new Dictionary<byte, RdmReportSensorDefinition>();

        public IReportSettings Clone()
        {
            // A null map stays null in the copy instead of becoming empty.
            if (_sensorDefinitions == null)
            {
                return new RdmReportSettings()
                       {
                           SensorDefinitions = null
                       };
            }

            var defenitions = new Dictionary<byte, RdmReportSensorDefinition>();

            // Each definition is copied, so editing the clone's entries leaves the original
            // untouched.
            foreach (var d in _sensorDefinitions)
            {
                defenitions[d.Key] = new RdmReportSensorDefinition(d.Value.SensorType, d.Value.SensorNumber);
            }

            return new RdmReportSettings()
                   {
                       SensorDefinitions = defenitions

                   };
        }
    }
}
