/*
 * Mileage reply of the repository's terminal mileage call; OdometrSensorNumber is nullable.
 */
namespace Scout.Plugins.Core.Configurator
{
	public class GetTerminalMileageResponse
	{
		public double OlapMilage { get; set; }

		public double SensorMilage { get; set; }

		public ushort? OdometrSensorNumber { get; set; }
	}
}
