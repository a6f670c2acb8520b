/*
 * Serializable pair of terminal ids and sensor definitions; because EmitDefaultValue is false, a
 * null array is left out of the serialized data contract.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.OnlineData
{
	[DataContract]
	public class OnlineDataRequest
	{
		/// <summary>
		/// Stores both array references exactly as passed, without checks.
		/// </summary>
		public OnlineDataRequest(DeviceId[] terminals, SensorDefinition[] sensors)
		{
			Terminals = terminals;
			Sensors = sensors;
		}

		/// <summary> Задание терминалов </summary>
		[DataMember(EmitDefaultValue = false)]
		public DeviceId[] Terminals { get; private set; }

		/// <summary> Задание датчиков </summary>
		[DataMember(EmitDefaultValue = false)]
		public SensorDefinition[] Sensors { get; private set; }
	}
}
