/*
 * Stores a device's sensor descriptors in a serializable array; each constructor leaves Sensors
 * non-null, copying the given sequence into a new array or using an empty one when given null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Devices
{
	[DataContract]
	public class DeviceConfiguration
	{
		/// <summary>
		/// A null Sensors is left out of the serialized output.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public DeviceSensorDescriptor[] Sensors { get; set; }

		public DeviceConfiguration(IEnumerable<DeviceSensorDescriptor> sensors)
		{
			Sensors = sensors != null
				? sensors.ToArray()
				: new DeviceSensorDescriptor[0];
		}

		public DeviceConfiguration(DeviceConfiguration configuration)
			: this(configuration != null ? configuration.Sensors : new DeviceSensorDescriptor[0])
		{
		}

		public DeviceConfiguration()
		{
			Sensors = new DeviceSensorDescriptor[0];
		}
	}
}
