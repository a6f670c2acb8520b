/*
 * Wraps an analog sensor as engine speed and adds an integer critical speed, which is stored in
 * settings under "critical" and compared with readings. Values are shown rounded with the
 * localized unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.EngineSpeed
{
	/// <summary>
	/// Сенсор оборотов двигателя.
	/// </summary>
	public class EngineSpeedSensor : AnalogWrapperSensor
	{
		#region Свойства (открытые)

		/// <summary>
		/// Тип сенсора.
		/// </summary>
		public override SensorType SensorType
		{
			get { return SensorType.EngineSpeed; }
		}


		/// <summary>
		/// Критическое значение оборотов двигателя.
		/// </summary>
		public int CriticalSpeed { get; set; }

		public bool IsValueLessThanCritical(double value)
		{
			// The comparison is strict, so a reading of 2000 against a critical speed of 2000
			// gives false.
			return value < CriticalSpeed;
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			var settings = base.SerializeSettings();

			// Writes into the dictionary that the base returned instead of making a copy.
			settings["critical"] = CriticalSpeed.ToString(CultureInfo.InvariantCulture);

			return settings;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);

			// Reset to 0 so an absent key does not keep an earlier value. Data must not be null
			// here.
			CriticalSpeed = 0;

			if (data.ContainsKey("critical"))
				CriticalSpeed = Convert.ToInt32(data["critical"]);
		}
		#endregion


		#region Методы (открытые, статические)
		public static double? GetValue(SensorValue value)
		{
			return GetValue<double>(value);
		}

		#endregion

		public override string GetDisplayText(double? value)
		{
			// Math.Round rounds to even, so 1500.5 shows as 1500 and 1501.5 shows as 1502.
			return value == null ? String.Empty : String.Format("{0} {1}", Math.Round(value.Value), Properties.Resources.Sensors_EngineSpeedMeasureUnit);
		}
	}
}
