/*
 * Serializes a DvrRecordReasonPackage under version 1 as timestamp, file name and then the events
 * array. Each event is written as its Guid, its reason narrowed to one byte, and its offset byte.
 * Field order and Version must stay in step with DvrRecordReasonPackageReader, which rejects any
 * version other than 1.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr.Serialization
{
	public class DvrRecordReasonPackageWriter : ICustomWriter<DvrRecordReasonPackage>
	{
		private const byte Version = 1;

		void ICustomWriter<DvrRecordReasonPackage>.Write(SerializationStream stream, DvrRecordReasonPackage data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteDvrRecordReasonPackage);
		}

		private static void WriteDvrRecordReasonPackage(SerializationStream stream, DvrRecordReasonPackage data)
		{
			stream.Write(data.Timestamp);
			stream.Write(data.FileName);
			stream.WriteArray(data.Events, WriteDvrRecordEvent);
		}

		private static void WriteDvrRecordEvent(SerializationStream stream, DvrRecordEvent data)
		{
			stream.Write(data.EventId);
			stream.Write((byte)data.EventType);
			stream.Write(data.OffsetSeconds);
		}
	}
}
