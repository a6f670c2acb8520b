using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Base
{
    /// <summary>
    /// Абстрактный класс, представляющий сенсор,
    /// являющийся обёрткой над цифровым, 
    /// который получает десериализуемые объекты пакетов данных в формате Base64.
    /// </summary>
    /// <typeparam name="TPackage">Тип пакета данных.</typeparam>
    /// <typeparam name="TReader">Тип десериализатора.</typeparam>
    public abstract class DigitalBase64WrapperSensor<TPackage, TReader> : LogicalSensor<ScoutString> 
        where TPackage : class
        where TReader : ICustomReader<TPackage>, new()
    {
        /// <summary>
        /// Десериализатор.
        /// </summary>
        private static readonly ICustomReader<TPackage> Reader = new TReader();

        /// <summary>
        /// Связанный цифровой сенсор.
        /// </summary>
        public DigitalSensor DigitalSensor { get; set; }

        /// <inheritdoc />
        public override ScoutString? GetValue(IDeviceData data)
        {
            return GetRawValue(data);
        }

        /// <inheritdoc />
        public override ScoutString? GetRawValue(IDeviceData data)
        {
            // The raw base64 string is passed through without decoding; subclasses decode it when
            // they display it.
            return DigitalSensor?.GetRawValue(data);
        }

        /// <summary>
        /// Десериализация данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns>Возвращает десереализованный объект.</returns>
        public TPackage Deserialize(ScoutString? value)
        {
            // The result is null when CustomSerializer.Instance is not set, so callers must check
            // for null as well as catch exceptions.
            return CustomSerializer.Instance?.DeserializeBase64(Reader, (string)(value ?? (ScoutString?)null));
        }

        /// <inheritdoc />
        public override Sensor[] LinkedSensors
        {
            get
            {
                // The array always has one element, which is null when no digital sensor is
                // linked.
                return new Sensor[] { DigitalSensor };
            }
            set
            {
                // The first DigitalSensor found wins. A null array or one with no digital sensor
                // keeps the previous link.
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
    }
}
