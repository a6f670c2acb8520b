/*
 * Reads a Strike3DInfo from a deserialization stream. The stream's nullable-with-version helper
 * handles the null marker and version byte, then hands the version to a dispatcher. Only version 1
 * is understood. It reads six Int16 values in the order the writer puts them.
 */
using System;
using Scout.Infrastructure.Serialization;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Strike3D.Serialization
{
    public class Strike3DInfoReader : ICustomReader<Strike3DInfo>
    {
        Strike3DInfo ICustomReader<Strike3DInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStrike3DInfoWithVersion);
        }

        private static Strike3DInfo ReadStrike3DInfoWithVersion(DeserializationStream stream, byte version)
        {
            // Any other version throws SerializationException, so a new writer version needs a
            // matching branch here.
            if (version == 1)
            {
                return ReadStrike3DInfoV1(stream);
            }
            else
            {
                throw new SerializationException(String.Format("Strike3DInfoReader, not supported version {0}", version));
            }
        }

        private static Strike3DInfo ReadStrike3DInfoV1(DeserializationStream stream)
        {
            // Order must match Strike3DInfoWriter: amplitudes X, Y, Z, then the increasing values
            // X, Y, Z. Swapping two reads mixes axes without any error.
            var accelerationAmplitudeX = stream.ReadInt16();
            var accelerationAmplitudeY = stream.ReadInt16();
            var accelerationAmplitudeZ = stream.ReadInt16();
            var accelerationIncreacingX = stream.ReadInt16();
            var accelerationIncreacingY = stream.ReadInt16();
            var accelerationIncreacingZ = stream.ReadInt16();

            return new Strike3DInfo(accelerationAmplitudeX, accelerationAmplitudeY, accelerationAmplitudeZ, accelerationIncreacingX, accelerationIncreacingY, accelerationIncreacingZ);
        }
    }
}
