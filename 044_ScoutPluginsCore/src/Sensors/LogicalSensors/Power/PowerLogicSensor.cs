/*
 * Analog power sensor whose display divides the value by 1000 and rounds it to two decimals before
 * adding the unit, so 12340 becomes "12.34" plus the unit. Null gives an empty string.
 */
using System;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Power
{
	public class PowerLogicSensor : AnalogWrapperSensor
	{
		/// <summary>
		/// Тип датчика.
		/// </summary>
		public override SensorType SensorType
		{
			get
			{
				return SensorType.Power;
			}
		}

		public static double? GetValue(SensorValue value)
		{
			return GetValue<double>(value);
		}

		public override string GetDisplayText(double? value)
		{
			if (value != null)
			{
				var val = value.Value / 1000;
				return string.Format("{0} {1}", Math.Round(val, 2), Properties.Resources.Sensors_PowerMeasureUnit);
			}

			return string.Empty;
		}
	}
}
