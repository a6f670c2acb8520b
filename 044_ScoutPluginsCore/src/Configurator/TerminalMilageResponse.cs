/*
 * Holds the same three values as GetTerminalMileageResponse. It declares no parameterless
 * constructor, so all three must be given when it is built.
 */
namespace Scout.Plugins.Core.Configurator
{
    public class TerminalMilageResponse
    {
        public TerminalMilageResponse(
            double olapMilage, 
            double sensorMilage, 
            ushort? odometrSensorNumber)
        {
            OlapMilage = olapMilage;
            SensorMilage = sensorMilage;
            OdometrSensorNumber = odometrSensorNumber;
        }
		public double OlapMilage { get; set; }

		public double SensorMilage { get; set; }

		public ushort? OdometrSensorNumber { get; set; }
    }
}
