/*
 * Decodes an acceleration payload: a UInt16 version, then three doubles for X, Y and Z in that
 * order. Version 1 and version 2 are read with the same layout. Any other version throws
 * SerializationException.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.Serialization
{
    public class AccelerationReader : ICustomReader<AccelerationPackage>
    {
        public AccelerationPackage Read(DeserializationStream stream)
        {
            var version = stream.ReadUInt16();
            if (version != 1 && version != 2)
                throw new SerializationException();

            // Both accepted versions go through the one layout reader.
            return ReadAccelerationPackageV1(stream);
        }

        private static AccelerationPackage ReadAccelerationPackageV1(DeserializationStream stream)
        {
            double accelerationX = stream.ReadDouble();
            double accelerationY = stream.ReadDouble();
            double accelerationZ = stream.ReadDouble();

            var package = new AccelerationPackage
            {
                AccelerationX = accelerationX,
                AccelerationY = accelerationY,
                AccelerationZ = accelerationZ
            };
            return package;
        }
    }
}
