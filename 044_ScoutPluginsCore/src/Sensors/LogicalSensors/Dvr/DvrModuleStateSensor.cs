/*
 * Exposes one field of a DVR module state package as an integer sensor value; the package arrives
 * Base64-encoded in the raw value of a linked digital sensor. The DvrSensorType, set in the
 * constructor or restored from settings, decides both the reported SensorType and which field
 * GetRawValue extracts; each derived DvrModuleStateSensor class only fixes that type. GetRawValue
 * reads the digital sensor, decodes the package through the shared reader and picks the field. It
 * returns null on missing input or on any exception, and GetDisplayText renders the resulting
 * integer.
 */
using System.Collections.Generic;
using System.Globalization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Dvr.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Сенсор состояния модуля DVR.
    /// </summary>
    public class DvrModuleStateSensor : LogicalSensor<int>
    {
        /// <summary>
        /// Название ключа параметра настроек.
        /// </summary>
        private const string DvrSensorParameterNameKey = "dvrsensorparametername";

        /// <summary>
        /// A single reader instance is shared by all sensors of this class and its subclasses.
        /// </summary>
        private static readonly DvrModuleStatePackageReader DvrModuleStatePackageReader
            = new DvrModuleStatePackageReader();

        /// <summary>
        /// Тип сенсора.
        /// </summary>
        public enum DvrSensorType : byte
        {
            /// <summary>
            /// Each member's numeric value, counted from 0 in declaration order, is what
            /// SerializeSettings stores. Reordering or inserting members therefore changes the
            /// meaning of saved settings.
            /// </summary>
            Status,
            Error,
            IntCardUsage,
            ExtCardUsage,
            IntCardInstalled,
            ExtCardInstalled
        }

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="dvrSensorType">Тип сенсора.</param>
        public DvrModuleStateSensor(DvrSensorType dvrSensorType)
        {
            DvrSensorParameterType = dvrSensorType;
        }

        /// <inheritdoc />
        public override SensorType SensorType
        {
            get
            {
                // Each enum member maps to its own SensorType. A value outside the enum, which can
                // be read from settings, falls back to the status type.
                switch (DvrSensorParameterType)
                {
                    case DvrSensorType.Status:
                        return SensorType.DvrModuleStateStatus;
                    case DvrSensorType.Error:
                        return SensorType.DvrModuleStateError;
                    case DvrSensorType.ExtCardUsage:
                        return SensorType.DvrModuleStateExtCardUsage;
                    case DvrSensorType.IntCardUsage:
                        return SensorType.DvrModuleStateIntCardUsage;
                    case DvrSensorType.IntCardInstalled:
                        return SensorType.DvrModuleStateIntCardInstalled;
                    case DvrSensorType.ExtCardInstalled:
                        return SensorType.DvrModuleStateExtCardInstalled;
                    default:
                        return SensorType.DvrModuleStateStatus;
                }
            }
        }

        /// <summary>
        /// Связанный цифровой сенсор.
        /// </summary>
        public DigitalSensor DigitalSensor { get; set; }

        /// <summary>
        /// Тип параметра.
        /// </summary>
        public DvrSensorType DvrSensorParameterType { get; private set; }

        /// <summary>
        /// Десериализация параметров модуля DVR, переданных в значении цифрового параметра.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns>Возвращает десереализованный объект <see cref="DvrModuleStatePackage"/>.</returns>
        public DvrModuleStatePackage GetDvrModuleStatePackage(ScoutString? value)
        {
            return
                CustomSerializer.Instance?.DeserializeBase64(DvrModuleStatePackageReader, (string)(value ?? (ScoutString?)null));
        }

        /// <inheritdoc />
        public override string GetDisplayText(int? value)
        {
            // A null value renders as an empty string.
            if (value == null)
            {
                return "";
            }

            switch (DvrSensorParameterType)
            {
                case DvrSensorType.Status:
                    // Status and error show their enum member names; a number with no matching
                    // member is printed as the number itself. The other types fall through to the
                    // plain integer.
                    var status = (DvrModuleStatus)(uint)value.Value;
                    return status.ToString();
                case DvrSensorType.Error:
                    var error = (DvrModuleError)(uint)value.Value;
                    return error.ToString();
            }

            return value.Value.ToString();
        }

        /// <inheritdoc />
        public override Sensor[] LinkedSensors
        {
            get
            {
                // The array always has one element, and that element is null while no digital
                // sensor is linked.
                return new Sensor[] { DigitalSensor };
            }
            set
            {
                // A null array is treated as empty. Only the first DigitalSensor is taken, and if
                // the array holds none, the current link is kept.
                foreach (var sensor in value ?? new Sensor[] { })
                {
                    if (sensor is DigitalSensor digitalSensor)
                    {
                        DigitalSensor = digitalSensor;
                        break;
                    }
                }
            }
        }

        /// <inheritdoc />
        public override int? GetValue(IDeviceData data)
        {
            // No conversion is applied on top of the raw value.
            return GetRawValue(data);
        }

        /// <inheritdoc />
        public override int? GetRawValue(IDeviceData data)
        {
            // Without a linked digital sensor or a value in the data, the result is null and no
            // decoding is attempted.
            var value = DigitalSensor?.GetRawValue(data);
            if (value == null)
            {
                return null;
            }

            try
            {
                // The result is null when no serializer instance is available.
                var packageResult = GetDvrModuleStatePackage(value);
                if (packageResult == null)
                {
                    return null;
                }

                switch (DvrSensorParameterType)
                {
                    case DvrSensorType.Error:
                        // Enum fields are cast through uint to int, so the integer carries the
                        // enum's underlying numeric value.
                        return (int)(uint)packageResult.Error;
                    case DvrSensorType.Status:
                        return (int)(uint)packageResult.Status;
                    case DvrSensorType.ExtCardUsage:
                        return packageResult.ExtCardUsage;
                    case DvrSensorType.IntCardUsage:
                        return packageResult.IntCardUsage;
                    case DvrSensorType.IntCardInstalled:
                        // The installed flags are bits of Status: 0x01 for the internal card and
                        // 0x02 for the external one, each reported as 1 or 0. For example, Status
                        // 3 gives 1 for both cards, and Status 2 gives 0 for the internal card and
                        // 1 for the external one.
                        return ((int)(uint)packageResult.Status & 0x01) > 0 ? 0x01 : 0;
                    case DvrSensorType.ExtCardInstalled:
                        return ((int)(uint)packageResult.Status & 0x02) > 0 ? 0x01 : 0;
                    default:
                        return null;
                }
            }
            catch (System.Exception)
            {
                // Decoding errors, such as an unsupported package version, yield null instead of
                // propagating.
                return null;
            }
        }

        /// <inheritdoc />
        public override IDictionary<string, string> SerializeSettings()
        {
            // Copies the base settings and adds the type as its byte value in invariant culture,
            // so ExtCardUsage is stored as "3".
            var result = new Dictionary<string, string>(base.SerializeSettings());
            result[DvrSensorParameterNameKey] = ((byte)(DvrSensorParameterType)).ToString(CultureInfo.InvariantCulture);

            return result;
        }

        /// <inheritdoc />
        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            // Base settings are restored first. A present type key then replaces the type chosen
            // by the constructor, so a stored value wins over the subclass's own type.
            base.DeserializeSettings(data);
            if (data == null)
            {
                return;
            }

            if (data.ContainsKey(DvrSensorParameterNameKey))
            {
                // A non-numeric stored value makes int.Parse throw.
                DvrSensorParameterType = (DvrSensorType)(byte)int.Parse(data[DvrSensorParameterNameKey]);
            }
        }
    }
}
