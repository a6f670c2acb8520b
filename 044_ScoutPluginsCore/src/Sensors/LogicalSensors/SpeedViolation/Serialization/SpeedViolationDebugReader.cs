/*
 * Decodes the debug speed-violation package. It reads a UInt16 version, which must be 1, then
 * point time (UInt32), latitude and longitude (Int32 each), geofence id (UInt32), speed and two
 * thresholds (UInt16 each), the violation flag (byte) and processing time (UInt16).
 */
using Scout.Infrastructure.Serialization;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization
{
    /// <summary>
    /// Класс представляющий десериализатор пакета данных нарушения скоростного режима для отладочных целей.
    /// </summary>
    public class SpeedViolationDebugReader : ICustomReader<SpeedViolationDebugPackage>
    {
        /// <inheritdoc />
        SpeedViolationDebugPackage ICustomReader<SpeedViolationDebugPackage>.Read(DeserializationStream stream)
        {
            return ReadSpeedViolationDebugPackage(stream);
        }

        private static SpeedViolationDebugPackage ReadSpeedViolationDebugPackage(DeserializationStream stream)
        {
            var version = stream.ReadUInt16();
            // Any version other than 1 throws SerializationException before any field is read.
            return version != 0x01 ? throw new SerializationException() : ReadSpeedViolationDebugPackageV1(stream);
        }

        private static SpeedViolationDebugPackage ReadSpeedViolationDebugPackageV1(DeserializationStream stream)
        {
            // Initializer assignments run in the written order, so each field takes its bytes in
            // the same sequence SpeedViolationDebugWriter emits them. Changing the order on one
            // side only misaligns every later field.
            return new SpeedViolationDebugPackage
            {
                PointTime = stream.ReadUInt32(),
                Latitude = stream.ReadInt32(),
                Longitude = stream.ReadInt32(),
                GeofenceUid = stream.ReadUInt32(),
                Speed = stream.ReadUInt16(),
                SpeedThreshold1 = stream.ReadUInt16(),
                SpeedThreshold2 = stream.ReadUInt16(),
                SpeedViolation = stream.ReadByte(),
                ProcessingTime = stream.ReadUInt16()
            };
        }
    }
}
