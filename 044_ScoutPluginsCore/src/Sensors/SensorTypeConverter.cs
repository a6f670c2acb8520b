/*
 * Turns a SensorType value into its display text, taken from the project's resource strings. It
 * does this as a component-model TypeConverter, so code that works through TypeConverter can show
 * sensor types by name. ConvertTo first checks the incoming value by round-tripping it through its
 * enum member name. It then hands the parsed member to the static SensorTypeToString, which other
 * code can also call directly without going through the converter.
 */
namespace Scout.Plugins.Core.Sensors
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Scout.Plugins.Core.Properties;

    /// <summary>
    /// Holds no fields, so one instance keeps no state between calls. The mapping from member to
    /// text lives entirely in the static SensorTypeToString.
    /// </summary>
    public class SensorTypeConverter : TypeConverter
    {
        /// <summary>
        /// Only string is reported as a source type; any other source type makes this return false.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return null;
        }

        /// <summary>
        /// Produces the display text for value, or null when value matches no SensorType member.
        /// Example: SensorType.Fuel gives the name "Fuel", TryParse turns that back into
        /// SensorType.Fuel, and the result is Resources.SensorNameFuel.
        /// </summary>
        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            SensorType sType;
            // Enum.GetName accepts a SensorType or a number of the enum's underlying type, and
            // returns null when no member has that value. TryParse then fails on the null name, so
            // an undefined number ends at the null return below instead of reaching the switch. A
            // null value, or a value of some unrelated type, makes GetName throw rather than
            // return.
            if (!Enum.TryParse(Enum.GetName(typeof(SensorType), value), out sType))
            {
                return null;
            }

            // A member that parses but has no case in SensorTypeToString comes back as an empty
            // string, not null, so callers see two different empty results.
            return SensorTypeToString(sType);
        }

        /// <summary>
        /// Maps each listed member to its resource string by a plain switch. A member added to
        /// SensorType without a matching case here falls through to string.Empty.
        /// </summary>
        public static string SensorTypeToString(SensorType sensorType)
        {
            switch (sensorType)
            {
                case SensorType.Analog:
                    {
                        return Resources.SensorNameAnalog;
                    }

                case SensorType.Discrete:
                    {
                        return Resources.SensorNameDiscrete;
                    }

                case SensorType.Speed:
                    {
                        return Resources.SensorNameSpeed;
                    }

                case SensorType.OpenCover:
                    {
                        return Resources.SensorNameOpenCover;
                    }

                // Pwr and Power (further down) are separate members that read different resources,
                // SensorNamePower and SensorNamePower2.
                case SensorType.Pwr:
                    {
                        return Resources.SensorNamePower;
                    }

                case SensorType.ActiveWork:
                    {
                        return Resources.SensorNameActiveWork;
                    }

                case SensorType.Ignition:
                    {
                        return Resources.SensorNameIgnition;
                    }

                case SensorType.Fuel:
                    {
                        return Resources.SensorNameFuel;
                    }

                case SensorType.FuelCounting:
                    {
                        return Resources.SensorNameFuelCounting;
                    }

                case SensorType.Temperature:
                    {
                        return Resources.SensorNameTemperature;
                    }

                case SensorType.EngineSpeed:
                    {
                        return Resources.SensorNameEngineSpeed;
                    }

                case SensorType.BarrelRotation:
                    {
                        return Resources.SensorNameBarrelRotation;
                    }

                case SensorType.FuelFlow:
                    {
                        return Resources.SensorNameFuelFlow;
                    }

                case SensorType.AlertButton:
                    {
                        return Resources.SensorNameAlertButton;
                    }

                case SensorType.CleaningEquipmentSensor:
                    {
                        return Resources.SensorNameCleaningEquipmentSensor;
                    }

                case SensorType.PassengerSensor:
                    {
                        return Resources.SensorNamePassengerSensor;
                    }

                case SensorType.TruckSensor:
                    {
                        return Resources.SensorNameTruckSensor;
                    }

                case SensorType.AdditionalFuelSensor:
                    {
                        return Resources.SensorNameAdditionalFuelSensor;
                    }

                case SensorType.Altitude:
                    return Resources.SensorNameAltitude;

                case SensorType.DrivingSafety:
                    return Resources.SensorNameDrivingSafety;

                case SensorType.Digital:
                    return Resources.SensorNameDigital;

                case SensorType.Accidents:
                    return Resources.SensorNameAccident;

                case SensorType.MainPower:
                    return Resources.SensorNameMainPower;

                case SensorType.BackupPower:
                    return Resources.SensorNameBackupPower;

                case SensorType.FuelerId:
                    return Resources.SensorNameFuelerId;

                case SensorType.FuelerDut:
                    return Resources.SensorNameFuelerDut;

                case SensorType.FuelerSect:
                    return Resources.SensorNameFuelerSect;

                case SensorType.FuelerSot:
                    return Resources.SensorNameFuelerSot;

                case SensorType.Angle:
                    return Resources.SensorNameAngle;

                case SensorType.Odometer:
                    return Resources.SensorNameOdometer;

                case SensorType.SateliteCount:
                    return Resources.SensorNameSateliteCount;

                case SensorType.UniversalSensor:
                    return Resources.SensorNameUniversalSensor;

                case SensorType.Ladder:
                    return Resources.SensorNameLadder;

                case SensorType.TankChamberTrailer:
                    return Resources.SensorNameTankChamberTrailer;

                case SensorType.TankChamberTza:
                    return Resources.SensorNameTankChamberTza;

                case SensorType.AgricultureSensor:
                    return Resources.SensorNameAgricultureSensor;

                case SensorType.VirtualOdometer:
                    // Resource names do not always mirror member names, as here and for ErrorMT
                    // and ErrorDUT, so match each case to its resource by hand.
                    return Resources.SensorNameVirtualOdometerSensor;

                case SensorType.Mobileye:
                    return Resources.SensorNameMobileye;

                case SensorType.BadRoad:
                    return Resources.SensorNameBadRoad;

                case SensorType.Acceleration:
                    return Resources.SensorNameAcceleration;

                case SensorType.ErrorMT:
                    return Resources.SensorNameErrorStateMT;

                case SensorType.ErrorDUT:
                    return Resources.SensorNameErrorStateDUT;

                case SensorType.Power:
                    return Resources.SensorNamePower2;
            }

            // Reached for any value without a case. That includes a number cast to SensorType that
            // matches no member, when this method is called directly rather than through
            // ConvertTo.
            return string.Empty;
        }
    }
}
