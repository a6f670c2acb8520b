using System;
using System.Collections.Generic;
using System.Globalization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.Ignition
{
	/// <summary>
	/// Сенсор зажигания.
	/// </summary>
	public class IgnitionSensor : LogicalSensor<bool>
	{
		#region Свойства (открытые)

		/// <summary>
		/// Тип сенсора.
		/// </summary>
		public override SensorType SensorType
		{
			get { return SensorType.Ignition; }
		}

		/// <summary>
		/// Сенсор значение которого преобразуется в выходное значение данного сенсора.
		/// Это может быть как и аналоговый сигнал, так и биоинарный
		/// </summary>
		public Sensor DefiningSensor { get; set; }

		/// <summary>
		/// Минимальное значение аналогового сенсора, при котором из него можно получить значение ВКЛ.
		/// При меньших значениях аналогового сенсора будет выдаваться значение ВЫКЛ.
		/// </summary>
		public double MinDefiningSensorValue { get; set; }

		/// <summary>
		/// Минимальный период устойчивости зажигания. 
		/// Если зажигание изменилось на значение отличное от предудущего и новое значение было стабильно в течение
		/// заданного периода, то значение зажигания фиксируется, иначе выдается предыдущее значение или null
		/// </summary>
		public TimeSpan? MinimumChangeApplyPeriod { get; set; }

		/// <summary>
		/// Режим фильтрации трудозатрат в холостом ходу.
		/// true - включен, данные о РТО собираются только при включенном зажигании и движении транспорта,
		/// false - выключен, данные о РТО собираются постоянно.
		/// </summary>
		public bool? FilterIdleWork { get; set; }

		/// <summary>
		/// Сенсоры, которые используются для вычисления
		/// </summary>
		public override Sensor[] LinkedSensors
		{
			get
			{
				// The getter always returns a one-element array, even when DefiningSensor is null.
				return new[] { DefiningSensor };
			}
			set
			{
				// Any previous defining sensor is cleared first, so a null or empty array leaves
				// the sensor unlinked; elements past the first are ignored.
				DefiningSensor = null;

				if (value == null) return;

				if (value.Length >= 1) DefiningSensor = value[0];
			}
		}

		#endregion


		#region Методы (открытые)

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, предварительно закешированного, потока данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override bool? GetValue(IDeviceData data)
		{
			// получаем значение от сенсора, входящего в данный сенсор
			bool? value = null;

			// определим тип входного сенсора
			if (DefiningSensor is Sensor<bool>) value = (DefiningSensor as Sensor<bool>).GetValue(data);

			// A defining sensor that is neither Sensor<bool> nor Sensor<double> leaves the value
			// null.
			if (DefiningSensor is Sensor<double>)
			{
				// вычисление ДА/НЕТ на основе аналогового сенсора
				double? sensorValue = (DefiningSensor as Sensor<double>).GetValue(data);
				// The comparison is strict: with MinDefiningSensorValue 2.5, a reading of 2.5
				// gives off and 2.51 gives on.
				value = (sensorValue == null) ? null : (bool?)(sensorValue.Value > MinDefiningSensorValue);
			}

			return (value == null) ? (bool?)null : value.Value;
		}

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, необработанного в потоке данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override bool? GetRawValue(IDeviceData data)
		{
			// получаем значение от сенсора, входящего в данный сенсор
			bool? value = null;

			// определим тип входного сенсора
			if (DefiningSensor is Sensor<bool>) value = (DefiningSensor as Sensor<bool>).GetRawValue(data);

			// This reads the defining sensor through GetRawValue, so the raw path works on
			// unprocessed data.
			if (DefiningSensor is Sensor<double>)
			{
				// вычисление ДА/НЕТ на основе аналогового сенсора
				var sensorValue = (DefiningSensor as Sensor<double>).GetRawValue(data);
				value = (sensorValue == null) ? null : (bool?)(sensorValue.Value > MinDefiningSensorValue);
			}

			return (value == null) ? (bool?)null : value.Value;
		}

		public static bool? GetValue(SensorValue value)
		{
			return GetValue<bool>(value);
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			// получим базовый ответ
			var result = new Dictionary<string, string>(base.SerializeSettings())
			{
				{ "ign_min", MinDefiningSensorValue.ToString(CultureInfo.InvariantCulture) },
			};

			if (MinimumChangeApplyPeriod != null)
				result["ign_mcp"] = ConvertHelper.FormatTimeSpan(MinimumChangeApplyPeriod.Value, TimeSpanFormat.ForStore);

			if (FilterIdleWork != null)
				result["ign_fiw"] = FilterIdleWork.Value.ToString();

			return result;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			// сначала вызовем базовый
			base.DeserializeSettings(data);

			// A missing "ign_min" key resets the threshold to zero, while missing "ign_mcp" or
			// "ign_fiw" keys leave the current values as they are.
			MinDefiningSensorValue = 0;
			if (data.ContainsKey("ign_min"))
				MinDefiningSensorValue = ConvertHelper.ParseToDouble(data["ign_min"]);

			if (data.ContainsKey("ign_mcp"))
				MinimumChangeApplyPeriod = ConvertHelper.ParseTimeSpan(data["ign_mcp"], TimeSpanFormat.ForStore);

			// bool.Parse throws on any text other than "True" or "False" in any letter case.
			if (data.ContainsKey("ign_fiw"))
				FilterIdleWork = bool.Parse(data["ign_fiw"]);
		}

		public override string GetDisplayText(bool? value)
		{
			if (value == true)
				return Properties.Resources.IgnitionSensor_DisplayText_On;

			if (value == false)
				return Properties.Resources.IgnitionSensor_DisplayText_Off;

			return base.GetDisplayText(value);
		}
		#endregion
	}
}
