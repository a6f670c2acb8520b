using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization
{
    /// <summary>
    /// Класс представляющий сериализатор пакета данных нарушения скоростного режима для отладочных целей.
    /// </summary>
    public class SpeedViolationDebugWriter : ICustomWriter<SpeedViolationDebugPackage>
    {
        /// <summary>
        /// Версия сериализатора.
        /// </summary>
        private const ushort Version = 0x01;

        /// <inheritdoc />
        public void Write(SerializationStream stream, SpeedViolationDebugPackage package)
        {
            // This forwards to the static method so that callers can serialize without an
            // instance.
            WriteToStream(stream, package);
        }

        /// <summary>
        /// Записать в поток сериализованный пакет нарушения скоростного режима для отладочных целей.
        /// </summary>
        /// <param name="stream">Поток в который производится запись.</param>
        /// <param name="speedViolationData">Сериализуемый объект.</param>
        public static void WriteToStream(SerializationStream stream, SpeedViolationDebugPackage speedViolationData)
        {
            // The version goes first because the reader checks it before it reads anything else,
            // and it must stay 0x01 to match the reader.
            stream.Write(Version);
            // Every field after the version must follow the exact order and width that
            // SpeedViolationDebugReader reads. Reordering or widening one shifts every later
            // field.
            stream.Write(speedViolationData.PointTime);
            stream.Write(speedViolationData.Latitude);
            stream.Write(speedViolationData.Longitude);
            stream.Write(speedViolationData.GeofenceUid);
            stream.Write(speedViolationData.Speed);
            stream.Write(speedViolationData.SpeedThreshold1);
            stream.Write(speedViolationData.SpeedThreshold2);
            stream.Write(speedViolationData.SpeedViolation);
            stream.Write(speedViolationData.ProcessingTime);
        }

        /// <summary>
        /// Значение статического экземпляра.
        /// </summary>
        public static readonly SpeedViolationDebugWriter Instance = new SpeedViolationDebugWriter();
    }
}
