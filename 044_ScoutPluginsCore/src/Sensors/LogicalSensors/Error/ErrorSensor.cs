/*
 * Error-flag sensor on the analog wrapper. The reading is treated as a bit mask, and each set bit
 * whose position equals an ErrorSensorType value adds that type's localized name to a multi-line
 * text.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Error
{
    using System;
    using System.Linq;
    using System.Text;

    using Scout.Plugins.Core.Sensors.Base;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class ErrorSensor : AnalogWrapperSensor
    {
        #region Fields

        /// <summary>
        /// Both arrays are built from Enum.GetValues in the same way, so index i refers to the same
        /// member in each; the byte copy supplies bit positions.
        /// </summary>
        private static readonly ErrorSensorType[] _errorTypes = Enum.GetValues(typeof(ErrorSensorType)).Cast<ErrorSensorType>().ToArray();

        private static readonly byte[] _errorTypesByte = Enum.GetValues(typeof(ErrorSensorType)).Cast<byte>().ToArray();

        #endregion

        public override SensorType SensorType
        {
            get
            {
                return SensorType.ErrorMT;
            }
        }

        public static new double? GetValue(SensorValue value)
        {
            return Sensor<double>.GetValue<double>(value);
        }

        public override string GetDisplayText(double? value)
        {
            if (value != null)
            {
                // The double is truncated to int; for example 5 sets bits 0 and 2, which lists the
                // members whose values are 0 and 2.
                int mask = (int)value.Value;

                var sb = new StringBuilder();
                for (int i = 0; i < _errorTypes.Length; i++)
                {
                    if ((mask & (1 << _errorTypesByte[i])) != 0)
                    {
                        if (sb.Length > 0)
                        {
                            // Every entry after the first starts on a new line with one leading
                            // space.
                            sb.AppendLine();
                            sb.Append(' ');
                        }

                        sb.Append(_errorTypes[i].ToLocalizationString());
                    }
                }

                return sb.ToString();   
            }

            return String.Empty;
        }
    }
}
