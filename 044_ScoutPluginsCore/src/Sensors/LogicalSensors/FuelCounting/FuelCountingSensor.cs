using System;
using System.Collections.Generic;
using System.Globalization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting
{
	/// <summary>
	/// Сенсор вычисляющий измеренный объем топлива на основе счетного сигнала с датчика-кольца таходрома.
	/// </summary>
	public class FuelCountingSensor : LogicalSensor<double>
	{
		/// <summary>
		/// Тип сенсора.
		/// </summary>
		public override SensorType SensorType
		{
			get { return SensorType.FuelCounting; }
		}

		/// <summary>
		/// Счетный сенсор с датчика-кольца таходрома.
		/// </summary>
		public AnalogSensor CountingSensor { get; set; }

		/// <summary>
		/// Количество импульсов на литер, указывающее коэффициент пересчета
		/// значения, считанного датчика-кольца таходрома, в объем топлива.
		/// </summary>
		public double? ImpulseCountByLiter { get; set; }

		/// <summary>
		/// Минимальный порог значения, ниже которого сигнал от таходрома не учитывается.
		/// </summary>
		public double? MinValue { get; set; }

		/// <summary>
		/// Максимальный порог значения, выше которого сигнал от таходрома не учитывается.
		/// </summary>
		public double? MaxValue { get; set; }

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, предварительно закешированного, потока данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override double? GetValue(IDeviceData data)
		{
			var impulses = CountingSensor == null ? null : CountingSensor.GetValue(data);

			if (impulses == null) return null;

			if (MinValue != null && impulses.Value < MinValue.Value) return null;

			// A MaxValue of zero or less means there is no upper limit.
			if (MaxValue != null && MaxValue.Value > 0 && impulses.Value > MaxValue.Value) return null;

			return GetLitersByImpulses(impulses);
		}

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, необработанного в потоке данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override double? GetRawValue(IDeviceData data)
		{
			// Unlike GetValue, the raw path does not apply the MinValue and MaxValue thresholds.
			var impulses = CountingSensor == null ? null : CountingSensor.GetRawValue(data);

			return GetLitersByImpulses(impulses);
		}

		private double? GetLitersByImpulses(double? impulses)
		{
			if (impulses == null) return null;

			// The impulse count is rounded to a whole number before conversion, so 2.5 becomes 2
			// under banker's rounding. Values outside the int range do not fit this cast.
			int valueAsLongNumber = (int)Math.Round(impulses.Value);

			// With no coefficient, or a zero coefficient, the rounded impulse count itself is
			// returned as the result. A negative coefficient yields 0.
			if (ImpulseCountByLiter == null || ImpulseCountByLiter == 0) return valueAsLongNumber;

			if (ImpulseCountByLiter > 0) return valueAsLongNumber / ImpulseCountByLiter;

			return 0;
		}

		/// <summary>
		/// Сенсоры, которые используются для вычисления
		/// </summary>
		public override Sensor[] LinkedSensors
		{
			get { return new Sensor[] { CountingSensor }; }
			set
			{
				CountingSensor = null;

				if (value == null) return;

				// An element that is not an AnalogSensor leaves CountingSensor null.
				if (value.Length >= 1) CountingSensor = value[0] as AnalogSensor;
			}
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			var result = new Dictionary<string, string>(base.SerializeSettings());

			// количество импульсов на литер
			if (ImpulseCountByLiter != null)
				result["fuelcnt_ibl"] = ImpulseCountByLiter.Value.ToString(CultureInfo.InvariantCulture);

			// минимальный порог
			if (MinValue != null)
				result["fuelcnt_min"] = MinValue.Value.ToString(CultureInfo.InvariantCulture);

			// максимальный порог
			if (MaxValue != null)
				result["fuelcnt_max"] = MaxValue.Value.ToString(CultureInfo.InvariantCulture);

			return result;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			// сначала вызовем базовый
			base.DeserializeSettings(data);

			// Thresholds and the coefficient are reset, so any key missing from the data means
			// that setting is unset.
			ImpulseCountByLiter = null;
			MinValue = null;
			MaxValue = null;

			if (data == null) return;

			// количество импульсов на литер
			if (data.ContainsKey("fuelcnt_ibl"))
				ImpulseCountByLiter = ConvertHelper.ParseToDouble(data["fuelcnt_ibl"]);

			// минимальный порог
			if (data.ContainsKey("fuelcnt_min"))
				MinValue = ConvertHelper.ParseToDouble(data["fuelcnt_min"]);

			// максимальный порог
			if (data.ContainsKey("fuelcnt_max"))
				MaxValue = ConvertHelper.ParseToDouble(data["fuelcnt_max"]);
		}

		public static double? GetValue(SensorValue value)
		{
			return GetValue<double>(value);
		}

		public override string GetDisplayText(double? value)
		{
			return value == null ? String.Empty : String.Format("{0:F2} {1}", value.Value, Properties.Resources.Sensors_FuelFlowMeasureUnit);
		}
	}
}
