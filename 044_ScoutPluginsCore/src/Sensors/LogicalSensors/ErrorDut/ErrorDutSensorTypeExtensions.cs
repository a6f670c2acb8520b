/*
 * Maps ErrorDutSensorType values to localized texts. Six values get resource strings; the text is
 * used when the DUT error mask is displayed.
 */
using Resources = Scout.Plugins.Core.Properties.Resources;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut
{
    public static class ErrorDutSensorTypeExtensions
    {
        /// <summary>
        /// Получить текст для ошибки устройства.
        /// </summary>
        public static string ToLocalizationString(this ErrorDutSensorType type)
        {
            switch (type)
            {
                case ErrorDutSensorType.Rs485Error:
                    return Resources.ErrorFlagsDutTypeExtensions_Rs485Error;
                case ErrorDutSensorType.AnalogMeasuringPartError:
                    return Resources.ErrorFlagsDutTypeExtensions_AnalogMeasuringPartError;
                case ErrorDutSensorType.FrequencyOutputError:
                    return Resources.ErrorFlagsDutTypeExtensions_FrequencyOutputError;
                case ErrorDutSensorType.InternalTemperatureSensorError:
                    return Resources.ErrorFlagsDutTypeExtensions_InternalTemperatureSensorError;
                case ErrorDutSensorType.AbsencePowerFromExternalElectromagneticField:
                    return Resources.ErrorFlagsDutTypeExtensions_AbsencePowerFromExternalElectromagneticField;
                case ErrorDutSensorType.AbsenceMainExternalPowerSupply:
                    return Resources.ErrorFlagsDutTypeExtensions_AbsenceMainExternalPowerSupply;
            }
            // Values not listed fall back to the enum name, or to the number for an undefined
            // value.
            return type.ToString();
        }
    }
}
