using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization
{
    /// <summary>
    /// Класс представляющий сериализатор пакета данных о нарушении скоростного режима.
    /// </summary>
    public class SpeedViolationWriter : ICustomWriter<SpeedViolationPackage>
    {
        /// <summary>
        /// Версия сериализатора.
        /// </summary>
        private const ushort Version = 0x01;

        /// <inheritdoc />
        public void Write(SerializationStream stream, SpeedViolationPackage package)
        {
            // This forwards to the static method, which callers can also use without an instance.
            WriteToStream(stream, package);
        }

        /// <summary>
        /// Записать в поток сериализованный пакет данных о нарушении скоростного режима.
        /// </summary>
        /// <param name="stream">Поток в который производится запись.</param>
        /// <param name="speedViolationData">Сериализуемый объект.</param>
        public static void WriteToStream(SerializationStream stream, SpeedViolationPackage speedViolationData)
        {
            // The leading version must equal what SpeedViolationReader accepts, otherwise every
            // packet is rejected.
            stream.Write(Version);
            // The field order must match SpeedViolationReader; the two violation flags are single
            // bytes.
            stream.Write(speedViolationData.GeofenceUid);
            stream.Write(speedViolationData.SpeedThreshold1);
            stream.Write(speedViolationData.SpeedThreshold2);
            stream.Write(speedViolationData.SpeedViolation1);
            stream.Write(speedViolationData.SpeedViolation2);
            stream.Write(speedViolationData.ProcessingTime);
        }

        /// <summary>
        /// Значение статического экземпляра.
        /// </summary>
        public static readonly SpeedViolationWriter Instance = new SpeedViolationWriter();
    }
}
