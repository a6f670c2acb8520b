/*
 * Serializes an AccelerationPackage as the ushort format version 2, followed by X, Y and Z.
 * Reading must take the fields back in that same order.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.Serialization
{
	public class AccelerationWriter : ICustomWriter<AccelerationPackage>
	{
		private const ushort Version = 2;

		public void Write(SerializationStream stream, AccelerationPackage data)
		{
			WriteAccelerationPackage(stream, data);
		}

		private static void WriteAccelerationPackage(SerializationStream stream, AccelerationPackage data)
		{
			stream.Write(Version);

			stream.Write(data.AccelerationX);
			stream.Write(data.AccelerationY);
			stream.Write(data.AccelerationZ);
		}
	}
}
