using System;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety
{
	/// <summary>
	/// Сенсор безопасности труда механизатора.
	/// </summary>
	public class DrivingSafetySensor : AnalogWrapperSensor
	{
		#region Свойства (открытые)

		/// <summary>
		/// Тип сенсора.
		/// </summary>
		public override SensorType SensorType
		{
			get { return SensorType.DrivingSafety; }
		}

		/// <summary>
		/// Сенсор бокового ускорения.
		/// </summary>
		public AnalogSensor AccelToSideSensor { get; set; }

		/// <summary>
		/// Сенсор основных фар техники.
		/// </summary>
		public Sensor<bool> MainBeamsSensor { get; set; }

		/// <summary>
		/// Сенсор ближнего света фар.
		/// </summary>
		public Sensor<bool> DippedBeamsSensor { get; set; }

		/// <summary>
		/// Сенсор ремня безопасности.
		/// </summary>
		public Sensor<bool> SeatBeltSensor { get; set; }

		/// <summary>
		/// Сенсоры, которые используются для вычисления
		/// </summary>
		public override Sensor[] LinkedSensors
		{
			// The positions here must match the order in the setter: the analog sensor, main
			// beams, dipped beams, seat belt, then side acceleration.
			get { return new Sensor[] { AnalogSensor, MainBeamsSensor, DippedBeamsSensor, SeatBeltSensor, AccelToSideSensor }; }
			set
			{
				// The four extra sensors are cleared, but AnalogSensor is kept when the array is
				// null or empty.
				MainBeamsSensor = null;
				DippedBeamsSensor = null;
				SeatBeltSensor = null;
				AccelToSideSensor = null;

				if (value == null) return;

				// An element of the wrong type leaves that slot null.
				if (value.Length >= 1) AnalogSensor = value[0] as AnalogSensor;
				if (value.Length >= 2) MainBeamsSensor = value[1] as Sensor<bool>;
				if (value.Length >= 3) DippedBeamsSensor = value[2] as Sensor<bool>;
				if (value.Length >= 4) SeatBeltSensor = value[3] as Sensor<bool>;
				if (value.Length >= 5) AccelToSideSensor = value[4] as AnalogSensor;
			}
		}

		#endregion

		public override string GetDisplayText(double? value)
		{
			return value == null ? String.Empty : String.Format("{0} {1}", value.Value, Properties.Resources.Sensors_DrivingSafetyMeasureUnit);
		}
	}
}
