using System;
using System.Linq;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut
{
	public class ErrorDutSensor : AnalogWrapperSensor
	{
		/// <summary>
		/// Тип датчика.
		/// </summary>
		public override SensorType SensorType
		{
			get
			{
				return SensorType.ErrorDUT;
			}
		}

		public static double? GetValue(SensorValue value)
		{
			return GetValue<double>(value);
		}

		/// <summary>
		/// Both arrays come from the same Enum.GetValues call order, so index i refers to the same
		/// member in each.
		/// </summary>
		private static readonly ErrorDutSensorType[] _errorTypes = Enum.GetValues(typeof(ErrorDutSensorType)).Cast<ErrorDutSensorType>().ToArray();
		/// <summary>
		/// Casting to byte assumes the enum's underlying type is byte; each value is used as a bit
		/// position.
		/// </summary>
		private static readonly byte[] _errorTypesByte = Enum.GetValues(typeof(ErrorDutSensorType)).Cast<byte>().ToArray();

		public override string GetDisplayText(double? value)
		{
			if (value != null)
			{
				// The double is truncated to int, so only bit positions 0 to 31 can be tested.
				var mask = (int)value.Value;

				var builder = new System.Text.StringBuilder();
				// Every set bit adds one line; a value of 5 with members at bits 0 and 2 yields
				// two lines.
				for (int i = 0; i < _errorTypesByte.Length; i++)
				{
					// если в ошибках присутвует данная ошибка
					if ((mask & (1 << _errorTypesByte[i])) != 0)
					{
						if (builder.Length > 0)
						{
							builder.AppendLine();
							//для привидения к формату ИТЛ, в котором в описании используется/может быть код(MsgCntnt) в т.ч. с перносом
							//требуется отступ в случае если MsgCntnt содержит несколько строк
							builder.Append(' ');
						}

						builder.Append(_errorTypes[i].ToLocalizationString());
					}
				}

				// A value with no known bits set yields an empty string.
				return builder.ToString();
			}

			return string.Empty;
		}
	}
}
