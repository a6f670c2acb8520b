/*
 * Defines the sensor table for ArusNavi data: each of the 42 Param values maps to exactly one
 * Descriptor with a Russian display name, a retranslated data type, a start position and an item
 * count. Positions are numbered separately for each data type: discrete slots run 0 to 32, analog
 * ones 0 to 103 and digital ones 0 to 4. The table is filled once by a static initializer and
 * exposed read-only through Sensors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi
{
	public class ArusNaviSensors
	{
		/// <summary>
		/// Values are explicit and run from 0 to 41; they identify sensors and are not slot
		/// positions, e.g. IgnitionTacho is 19 but occupies discrete slot 1. A new member has no
		/// descriptor until it is added to _sensors.
		/// </summary>
		public enum Param
		{
			IgnitionCAN = 0,
			GasPedalPositionCAN = 1,
			EngineLoadCAN = 2,
			EngineHoursCAN = 3,
			EngineRpmCAN = 4,
			EngineTemperatureCAN = 5,
			VehicleSpeedCAN = 6,
			MileageCAN = 7,
			FuelLevelPercentCAN = 8,
			FuelLevelLitersCAN = 9,
			/// <summary>
			/// The four LLS fuel entries each cover 10 analog slots, starting at 9, 19, 29 and 39,
			/// and FuelFreqSensor follows with 8 slots from 49.
			/// </summary>
			FuelLevelSensorV2 = 10,
			FuelTempSensorV2 = 11,
			FuelLevelSensorV1 = 12,
			FuelTempSensorV1 = 13,
			FuelFreqSensor = 14,
			VoltageExternal = 15,
			VoltageBattery = 16,
			SpeedTacho = 17,
			MileageTacho = 18,
			IgnitionTacho = 19,
			NavigationHdop = 20,
			MileageNavigation = 21,
			TemperatureSensor = 22,
			DsBatteryVoltage = 23,
			DsExternalVoltage = 24,
			DsMotionSensor = 25,
			DsIgnition = 26,
			/// <summary>
			/// Values 27 to 31 are the five digital sensors, taking digital slots 0 to 4 with one
			/// item each.
			/// </summary>
			IButtonId = 27,
			CardReaderId1 = 28,
			CardReaderId2 = 29,
			TachoCardReader1 = 30,
			TachoCardReader2 = 31,
			DriverActivity = 32,
			VirtualIgnition = 33,
			/// <summary>
			/// PINx, IN and OUT are multi-item discrete ranges: 16 slots from 4, 8 from 20 and 4
			/// from 28, leaving DsMotionSensor at 32.
			/// </summary>
			PINx = 34,
			IN = 35,
			OUT = 36,
			/// <summary>
			/// Values 37 to 41 are the multi-item analog ranges at the end of the table, taking 8,
			/// 8, 4, 4 and 4 slots from 76 through 103.
			/// </summary>
			AnalogSensor = 37,
			INPulses = 38,
			Voltage = 39,
			Impulses = 40,
			Frequency = 41
		}

		/// <summary>
		/// Position is the first slot within the entry's data type, and MaxItems counts the
		/// consecutive slots from there. The fields are readonly, so a descriptor cannot change
		/// after construction.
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
		/// Within each data type the ranges are contiguous and do not overlap: Position plus
		/// MaxItems gives the next Position, e.g. TemperatureSensor takes 10 slots from 64, so
		/// DsBatteryVoltage starts at 74. A repeated Param key makes the collection initializer
		/// throw during type initialization, which leaves the class unusable.
		/// </summary>
		private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor>
		{
			{Param.IgnitionCAN,				new Descriptor("Зажигание (CAN)",					DeviceSensorDataType.RetranslatedDiscrete,	0,	1)},
			{Param.IgnitionTacho,			new Descriptor("Зажигание (тахограф)",				DeviceSensorDataType.RetranslatedDiscrete,	1,	1)},
			{Param.DsIgnition,				new Descriptor("Зажигание (device status)",			DeviceSensorDataType.RetranslatedDiscrete,	2,	1)},
			{Param.VirtualIgnition,			new Descriptor("Виртуальное зажигание (тег #6)",	DeviceSensorDataType.RetranslatedDiscrete,	3,	1)},
			{Param.PINx,					new Descriptor("Дискретный вход/выход PINx (тег #6)",DeviceSensorDataType.RetranslatedDiscrete,	4,	16)},
			{Param.IN,						new Descriptor("Вход IN (device status)",			DeviceSensorDataType.RetranslatedDiscrete, 	20,	8)},
			{Param.OUT,						new Descriptor("Выход OUT (device status)", 			DeviceSensorDataType.RetranslatedDiscrete, 	28,	4)},
			{Param.DsMotionSensor,			new Descriptor("Датчик движения (device status)",	DeviceSensorDataType.RetranslatedDiscrete,	32,	1)},
			{Param.GasPedalPositionCAN,		new Descriptor("CAN. Положение педали газа, %",		DeviceSensorDataType.RetranslatedAnalog,		0,	1)},
			{Param.EngineLoadCAN,			new Descriptor("CAN. Нагрузка на двигатель, %",		DeviceSensorDataType.RetranslatedAnalog,		1, 	1)},
			{Param.EngineHoursCAN,			new Descriptor("CAN. Моточасы",						DeviceSensorDataType.RetranslatedAnalog,		2, 	1)},
			{Param.EngineRpmCAN,			new Descriptor("CAN. Обороты двигателя",			DeviceSensorDataType.RetranslatedAnalog,		3, 	1)},
			{Param.EngineTemperatureCAN,	new Descriptor("CAN. Температура двигателя",			DeviceSensorDataType.RetranslatedAnalog, 		4, 	1)},
			{Param.VehicleSpeedCAN,			new Descriptor("CAN. Скорость ТС",					DeviceSensorDataType.RetranslatedAnalog, 		5, 	1)},
			{Param.MileageCAN,				new Descriptor("CAN. Пробег ТС",					DeviceSensorDataType.RetranslatedAnalog, 		6, 	1)},
			{Param.FuelLevelPercentCAN,		new Descriptor("CAN. Уровень топлива (%)",			DeviceSensorDataType.RetranslatedAnalog, 		7, 	1)},
			{Param.FuelLevelLitersCAN,		new Descriptor("CAN. Уровень топлива (L)",			DeviceSensorDataType.RetranslatedAnalog, 		8, 	1)},
			{Param.FuelLevelSensorV2,		new Descriptor("Уровень топлива LLS (v2) ",			DeviceSensorDataType.RetranslatedAnalog, 		9, 	10)},
			{Param.FuelTempSensorV2,		new Descriptor("Температура топлива LLS (v2)",		DeviceSensorDataType.RetranslatedAnalog, 		19, 10)},
			{Param.FuelLevelSensorV1,		new Descriptor("Уровень топлива LLS (v1)",			DeviceSensorDataType.RetranslatedAnalog, 		29, 10)},
			{Param.FuelTempSensorV1,		new Descriptor("Температура топлива LLS (v1)",		DeviceSensorDataType.RetranslatedAnalog, 		39, 10)},
			{Param.FuelFreqSensor,			new Descriptor("Частота (Гц), аналоговый ДУТ",		DeviceSensorDataType.RetranslatedAnalog, 	 	49, 8)},
			{Param.VoltageExternal,			new Descriptor("Напряжение внешнего питания (тег #1)",	DeviceSensorDataType.RetranslatedAnalog, 57, 1)},
			{Param.VoltageBattery,			new Descriptor("Напряжение внутренней батареи (тег #1)", DeviceSensorDataType.RetranslatedAnalog, 58, 1)},
			{Param.SpeedTacho,				new Descriptor("Скорость ТС по тахографу", DeviceSensorDataType.RetranslatedAnalog, 59, 1)},
			{Param.MileageTacho,			new Descriptor("Пробег ТС по тахографу",DeviceSensorDataType.RetranslatedAnalog, 60, 1)},
			{Param.DriverActivity,			new Descriptor("Активность водителя по тахографу",DeviceSensorDataType.RetranslatedAnalog, 61, 1)},
			{Param.NavigationHdop,			new Descriptor("Навигация, HDOP",DeviceSensorDataType.RetranslatedAnalog, 62, 1)},
			{Param.MileageNavigation,		new Descriptor("Навигация, пробег по спутникам",DeviceSensorDataType.RetranslatedAnalog, 63, 1)},
			{Param.TemperatureSensor,		new Descriptor("Датчик температуры 1-Wire", DeviceSensorDataType.RetranslatedAnalog, 64, 10)},
			{Param.DsBatteryVoltage,		new Descriptor("Напряжение внутренней батареи (device status)", DeviceSensorDataType.RetranslatedAnalog, 74, 1)},
			{Param.DsExternalVoltage,		new Descriptor("Напряжение внешнего питания (device status)", DeviceSensorDataType.RetranslatedAnalog, 75, 1)},
			{Param.AnalogSensor,			new Descriptor("Аналоговые датчики (напряжение)", DeviceSensorDataType.RetranslatedAnalog, 76, 8)},
			{Param.INPulses,				new Descriptor("Импульсы в IN", DeviceSensorDataType.RetranslatedAnalog, 84, 8)},
			{Param.Voltage,					new Descriptor("Напряжение (тег #6), мВ", DeviceSensorDataType.RetranslatedAnalog, 92, 4)},
			{Param.Impulses,				new Descriptor("Импульсы (тег #6)",	DeviceSensorDataType.RetranslatedAnalog, 96, 4)},
			{Param.Frequency,				new Descriptor("Частота (тег #6), Гц",DeviceSensorDataType.RetranslatedAnalog, 100,4)},
			{Param.IButtonId,				new Descriptor("Идентификатор iButton",DeviceSensorDataType.RetranslatedDigital, 0, 1)},
			{Param.CardReaderId1,			new Descriptor("Идентификатор карты в картридере. Слот №1",DeviceSensorDataType.RetranslatedDigital, 1, 1)},
			{Param.CardReaderId2,			new Descriptor("Идентификатор карты в картридере. Слот №2",DeviceSensorDataType.RetranslatedDigital, 2, 1)},
			{Param.TachoCardReader1,		new Descriptor("Идентификатор карты в тахографе. Слот №1",DeviceSensorDataType.RetranslatedDigital, 3, 1)},
			{Param.TachoCardReader2,		new Descriptor("Идентификатор карты в тахографе. Слот №2",DeviceSensorDataType.RetranslatedDigital, 4, 1)}
		};

		/// <summary>
		/// Wraps _sensors as a read-only view, so callers see its entries but cannot add or remove
		/// any through it.
		/// </summary>
		public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);
	}
}
