using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Resources = Scout.Plugins.Core.Properties.Resources;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Power
{
	/// <summary>
	/// Датчик резервного питания.
	/// </summary>
	public class PowerSensor : Sensor<PowerState>
	{
		/// <summary>
		/// Информация о устройстве.
		/// </summary>
		public static DeviceSensorInfo DeviceSensorInfo = new DeviceSensorInfo((DeviceSensorDataType)(ushort)33);

		/// <summary>
		/// Датчик устройстве.
		/// </summary>
		private readonly DeviceSensor<long> _deviceSensor;

		/// <summary>
		/// Создать объект класса <see cref = "PowerSensor" />
		/// </summary>
		public PowerSensor()
		{
			// The device sensor reads the raw long for data type 33 declared above.
			_deviceSensor = new PowerDeviceSensor(DeviceSensorInfo);
		}

		/// <summary>
		/// Тип датчика.
		/// </summary>
		public override SensorType SensorType
		{
			get
			{
				return SensorType.Pwr;
			}
		}

		/// <summary>
		/// Получить значение датчика по обработанным данным.
		/// </summary>
		public override PowerState? GetValue(IDeviceData data)
		{
			return GetRawValue(data);
		}

		/// <summary>
		/// Получить значение датчика по необработанным данным.
		/// </summary>
		public override PowerState? GetRawValue(IDeviceData data)
		{
			var sensorValue = _deviceSensor.GetValue(data);

			if (!sensorValue.HasValue)
			{
				return null;
			}

			// The long is truncated to a byte before the enum cast, so only the low eight bits
			// choose the state.
			return (PowerState)(byte)sensorValue.Value;
		}

		public override string GetDisplayText(PowerState? value)
		{
			// A missing reading shows the same text as an unknown state.
			if (value == null)
			{
				return Resources.SensorPowerState_NoneText;
			}

			switch (value)
			{
				case PowerState.Main:
					return Resources.SensorPowerState_MainText;
				case PowerState.Reserve:
					return Resources.SensorPowerState_ReserveText;
				case PowerState.Usb:
					return Resources.SensorPowerState_UsbText;
				// Any byte value without a named state falls back to the "none" text.
				default:
					return Resources.SensorPowerState_NoneText;
			}
		}

		/// <summary>
		/// Получить значение датчика из значения.
		/// </summary>
		public static PowerState? GetValue(SensorValue value)
		{
			return GetValue<PowerState>(value);
		}

		/// <summary>
		/// Датчик устройства, получающий значение.
		/// </summary>
		private class PowerDeviceSensor : DeviceSensor<long>
		{
			public PowerDeviceSensor(DeviceSensorInfo deviceSensorInfo) : base(deviceSensorInfo)
			{
			}

			/// <summary>
			/// Тип датчика.
			/// </summary>
			public override SensorType SensorType
			{
				get
				{
					return SensorType.Pwr;
				}
			}
		}
	}
}
