/*
 * Maps each ErrorSensorType member to its localized text from the project resources. ErrorSensor
 * calls it once for every bit set in its mask and joins the results line by line. Members covered
 * by a case get a resource string. Anything else falls back to the enum's own name, so building
 * the error display never stops on an unmapped value.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Error
{
    using Scout.Plugins.Core.Properties;

    public static class ErrorSensorTypeExtensions
    {
        /// <summary>
        /// Holds no state, so the result depends only on the member and the resource strings; a new
        /// enum member needs a new case here, or it shows as its identifier.
        /// </summary>
        public static string ToLocalizationString(this ErrorSensorType type)
        {
            // ErrorSensor passes single members, one per set bit; a combined value would match no
            // case and reach the default.
            switch (type)
	        {
                // The first block, through CanError, reads resource keys that carry the
                // StateFlagsPack prefix.
                case ErrorSensorType.RealClockError:
                    return Resources.StateFlagsPack_IsRealClockError;
                case ErrorSensorType.MainMemoryError:
                    return Resources.StateFlagsPack_IsMainMermoryError;
                case ErrorSensorType.ReservMemoryError:
                    return Resources.StateFlagsPack_IsReservMermoryError;
                case ErrorSensorType.OutputVoltageError:
                    return Resources.StateFlagsPack_OutputVoltageError;
                case ErrorSensorType.BattaryVoltageError:
                    return Resources.StateFlagsPack_BattaryVoltageError;
                case ErrorSensorType.NavigationError:
                    return Resources.StateFlagsPack_IsSystemNavigationError;
                case ErrorSensorType.SystemModemError:
                    return Resources.StateFlagsPack_IsSystemModemError;
                case ErrorSensorType.AccelgageError:
                    return Resources.StateFlagsPack_AccelgageError;
                case ErrorSensorType.OpenCaseSensor:
                    return Resources.StateFlagsPack_OpenCaseSensor;
                case ErrorSensorType.PortInputOutputError:
                    return Resources.StateFlagsPack_PortInputOutputError;
                case ErrorSensorType.CanError:
                    return Resources.StateFlagsPack_CanError;
                    // From Rs485Error through MeashoreBacktimeError, the keys carry the longer
                    // ErrorFlagsTypeExtensions_ToLocalizationString prefix.
                    case ErrorSensorType.Rs485Error:
                    return Resources.StateFlagsPack_Rs485Error;
                    case ErrorSensorType.NavigationFixError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_NavigationFixError;
                    case ErrorSensorType.NavigationAntennaShort:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_NavigationAntennaShort;
                    case ErrorSensorType.ModemConnectError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemConnectError;
                    case ErrorSensorType.ModemSimCheckError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemSimCheckError;
                    case ErrorSensorType.ModemRegistrationError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemRegistrationError;
                    case ErrorSensorType.ModemSmsError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemSmsError;
                    case ErrorSensorType.ModemGprsError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemGprsError;
                    case ErrorSensorType.ModemServerConnectError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemServerConnectError;
                    case ErrorSensorType.ExtPwrShortError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ExtPwrShortError;
                    case ErrorSensorType.OnewWireShortError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_OnewWireShortError;
                    case ErrorSensorType.ModemInvalidStateError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemInvalidStateError;
                    case ErrorSensorType.MeashurelogError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_MeashurelogError;
                    case ErrorSensorType.MeashoreBacktimeError:
                    return Resources.ErrorFlagsTypeExtensions_ToLocalizationString_MeashoreBacktimeError;

                // The remaining cases use the shorter ErrorFlagsTypeExtensions prefix; each case
                // returns at once, so the order of cases does not change the result.
                case ErrorSensorType.SignatureError:
                    return Resources.ErrorFlagsTypeExtensions_SignatureError;

                case ErrorSensorType.GeneralSettingsError:
                    return Resources.ErrorFlagsTypeExtensions_GeneralSettingsError;

                case ErrorSensorType.PortConfigurationError:
                    return Resources.ErrorFlagsTypeExtensions_PortConfigurationError;

                case ErrorSensorType.TemperatureSensorError:
                    return Resources.ErrorFlagsTypeExtensions_TemperatureSensorError;

                case ErrorSensorType.BoardError:
                    return Resources.ErrorFlagsTypeExtensions_BoardError;

                case ErrorSensorType.UsbError:
                    return Resources.ErrorFlagsTypeExtensions_UsbError;

                case ErrorSensorType.WiFiModemError:
                    return Resources.ErrorFlagsTypeExtensions_WiFiModemError;

                // Unmatched values, including numbers with no defined member, fall back to
                // Enum.ToString, which gives the member name or the bare number; for example, an
                // undefined 99 shows as 99.
                default:
                    return type.ToString();
	        }
        }
    }
}
