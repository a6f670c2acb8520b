/*
 * A composite sensor exposes its definition, its composite children, and all of its child sensors
 * as lists.
 */
using System.Collections.Generic;

using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
	public interface IComplexComposeSensor
	{
		SensorDefinition GetSensorDefinition();

		System.Collections.Generic.List<IComplexComposeSensor> GetChildComplexSensors();

		System.Collections.Generic.List<Scout.Plugins.Core.Sensors.Base.Sensor> GetAllChildSensors();
	}
}
