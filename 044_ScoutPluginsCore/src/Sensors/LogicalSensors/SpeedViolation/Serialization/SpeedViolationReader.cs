/*
 * Decodes the speed-violation package. It reads a UInt16 version, which must be 1, then geofence
 * id (UInt32), two thresholds (UInt16 each), two violation flags (byte each) and processing time
 * (UInt16).
 */
using Scout.Infrastructure.Serialization;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization
{
    /// <summary>
    /// Класс представляющий десериализатор пакета данных нарушения скоростного режима.
    /// </summary>
    public class SpeedViolationReader : ICustomReader<SpeedViolationPackage>
    {
        /// <inheritdoc />
        SpeedViolationPackage ICustomReader<SpeedViolationPackage>.Read(DeserializationStream stream)
        {
            return ReadSpeedViolationPackage(stream);
        }

        private static SpeedViolationPackage ReadSpeedViolationPackage(DeserializationStream stream)
        {
            var version = stream.ReadUInt16();
            // Any version other than 1 throws SerializationException before any field is read.
            return version != 0x01 ? throw new SerializationException() : ReadSpeedViolationPackageV1(stream);
        }

        private static SpeedViolationPackage ReadSpeedViolationPackageV1(DeserializationStream stream)
        {
            // Assignments run top to bottom and must follow the exact write order of
            // SpeedViolationWriter, or every later field is misread.
            return new SpeedViolationPackage
            {
                GeofenceUid = stream.ReadUInt32(),
                SpeedThreshold1 = stream.ReadUInt16(),
                SpeedThreshold2 = stream.ReadUInt16(),
                SpeedViolation1 = stream.ReadByte(),
                SpeedViolation2 = stream.ReadByte(),
                ProcessingTime = stream.ReadUInt16()
            };
        }
    }
}
