/*
 * Lists the fixed TaltetixIPS 2.0 sensor set as a lookup from Param to a Descriptor. Each
 * Descriptor holds a name, a data type, a starting position and a maximum item count. The table is
 * built once in a private dictionary and published through a read-only wrapper.
 */
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0
{
	public class TaltetixSensors
	{
		public struct Descriptor
		{
			public readonly string Name;
			public readonly DeviceSensorDataType DataType;
			public readonly ushort Position;
			public readonly byte MaxItems;

			public Descriptor(string name, DeviceSensorDataType dataType, ushort position, byte maxItems)
			{
				Name = name;
				DataType = dataType;
				Position = position;
				MaxItems = maxItems;
			}
		}

		public enum Param
		{
			Input = 0,
			Output = 1,
			SOS = 2,
			AnalogInput = 3,
			HDOP = 4,
			IButton = 5,
		}

		/// <summary>
		/// Positions count separately within each data type. Discrete Input covers 0 to 15 (0 plus
		/// 16 items), Output covers 16 to 23 and SOS is 24. Analog ADC covers 0 to 7 and HDOP is 8.
		/// The digital IButton starts again at 0.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<Param, Descriptor> _sensors = 
			new System.Collections.Generic.Dictionary<Param, Descriptor>
		{
			{Param.Input, new Descriptor("Input", DeviceSensorDataType.RetranslatedDiscrete, 0, 16)},
			{Param.Output, new Descriptor("Output", DeviceSensorDataType.RetranslatedDiscrete, 16, 8)},
			{Param.SOS, new Descriptor("SOS", DeviceSensorDataType.RetranslatedDiscrete, 24, 1)},
			{Param.AnalogInput, new Descriptor("ADC", DeviceSensorDataType.RetranslatedAnalog, 0, 8)},
			{Param.HDOP, new Descriptor("HDOP", DeviceSensorDataType.RetranslatedAnalog, 8 , 1)},
			{Param.IButton, new Descriptor("IButton", DeviceSensorDataType.RetranslatedDigital, 0, 1)}
		};

		/// <summary>
		/// The wrapper reads through to _sensors and blocks adding, removing or replacing entries
		/// by way of Sensors.
		/// </summary>
		public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);
	}
}
