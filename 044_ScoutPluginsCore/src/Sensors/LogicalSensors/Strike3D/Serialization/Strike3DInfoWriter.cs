/*
 * Writes a Strike3DInfo as a null marker and version byte, followed by six Int16 values that
 * Strike3DInfoReader reads back in the same order.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Strike3D.Serialization
{
    public class Strike3DInfoWriter
        :ICustomWriter<Strike3DInfo>
    {
        /// <summary>
        /// The reader accepts only 1, so a layout change needs a new number here and a new branch
        /// there.
        /// </summary>
        private const byte Version = 1;

        public void Write(SerializationStream stream, Strike3DInfo data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteStrike3DInfo);
        }

        private static void WriteStrike3DInfo(SerializationStream stream, Strike3DInfo data)
        {
           
            // Amplitudes first, then increasing values, each in X, Y, Z order.
            stream.Write(data.AccelerationAmplitudeX);
            stream.Write(data.AccelerationAmplitudeY);
            stream.Write(data.AccelerationAmplitudeZ);
            stream.Write(data.AccelerationIncreacingX);
            stream.Write(data.AccelerationIncreacingY);
            stream.Write(data.AccelerationIncreacingZ);
           
        }
    }
}
