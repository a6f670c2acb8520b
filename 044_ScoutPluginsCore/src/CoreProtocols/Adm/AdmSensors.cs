/*
 * Defines the sensor table for ADM data: each of the 15 Param values maps to one Descriptor with a
 * Russian display name, a retranslated data type, a start position and an item count. Positions
 * are numbered separately per data type: analog slots run 0 to 82, discrete ones 0 to 11 and the
 * single digital one is 0. The table is filled once by a static initializer and exposed through
 * Sensors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreProtocols.Adm
{
	public class AdmSensors
	{
		/// <summary>
		/// Enum values are implicit and follow declaration order; they name sensors and are not
		/// slot positions, e.g. FuelLevel is 8 but starts at analog slot 2.
		/// </summary>
		public enum Param
		{
			SupplVoltage = 0,
			BatteryVoltage,
			VibrationLevel,
			TotalVibrationIndicator,
			OutputStatus,
			IndicationEventsInputs,
			InputVoltage,
			InputCounterValue,
			FuelLevel,
			Temperature,
			VirtualOdometer,
			CanTag,

			CanTagIdentification,
			HDOP,
			Acceleration
		}

		/// <summary>
		/// Position is the first slot within the entry's data type, and MaxItems is how many
		/// consecutive slots it covers from there.
		/// </summary>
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

		/// <summary>
		/// Within each data type the ranges are contiguous: Position plus MaxItems gives the next
		/// Position, e.g. FuelLevel takes 3 slots from 2, so Temperature starts at 5, and CanTag's
		/// 62 slots from 21 end at 82.
		/// </summary>
		private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor>
		{
			{Param.SupplVoltage, new Descriptor("Напряжение питания, мВ", DeviceSensorDataType.RetranslatedAnalog, 0, 1)},
			{Param.BatteryVoltage, new Descriptor("Напряжение аккумулятора, мВ", DeviceSensorDataType.RetranslatedAnalog, 1, 1)},
			{Param.FuelLevel, new Descriptor("Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 2, 3)},
			{Param.Temperature, new Descriptor("Температура на датчике, градусы", DeviceSensorDataType.RetranslatedAnalog, 5, 3)},
			{Param.VirtualOdometer, new Descriptor("Виртуальный одометр, м", DeviceSensorDataType.RetranslatedAnalog, 8, 1)},
			{Param.InputVoltage, new Descriptor("Напряжение на входе, мВ", DeviceSensorDataType.RetranslatedAnalog, 9, 6)},
			{Param.InputCounterValue, new Descriptor("Значение счетчика на входе, имп(имп/сек)", DeviceSensorDataType.RetranslatedAnalog, 15, 2)},
			{Param.VibrationLevel, new Descriptor("Уровень вибрации", DeviceSensorDataType.RetranslatedAnalog, 17, 1)},
			{Param.TotalVibrationIndicator, new Descriptor("Cуммарный показатель вибрации", DeviceSensorDataType.RetranslatedAnalog, 18, 1)},
			{Param.HDOP, new Descriptor("HDOP", DeviceSensorDataType.RetranslatedAnalog, 19, 1)},
			{Param.Acceleration, new Descriptor("Ускорение", DeviceSensorDataType.RetranslatedAnalog, 20, 1)},
			{Param.CanTag, new Descriptor("CAN", DeviceSensorDataType.RetranslatedAnalog, 21, 62)},
			{Param.OutputStatus, new Descriptor("Состояние выхода", DeviceSensorDataType.RetranslatedDiscrete, 0, 4)},
			{Param.IndicationEventsInputs, new Descriptor("Индикация событий на входах", DeviceSensorDataType.RetranslatedDiscrete, 4, 8)},
			{Param.CanTagIdentification, new Descriptor("iButton", DeviceSensorDataType.RetranslatedDigital, 0, 1)}
		};

		/// <summary>
		/// Wraps the private dictionary as a read-only view, so callers see its entries but cannot
		/// add or remove any through it.
		/// </summary>
		public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);
	}
}
