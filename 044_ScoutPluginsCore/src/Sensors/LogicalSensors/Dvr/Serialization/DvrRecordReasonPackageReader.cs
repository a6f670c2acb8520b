/*
 * Rebuilds a DvrRecordReasonPackage from a binary stream, reading fields in the order
 * DvrRecordReasonPackageWriter writes them. The interface entry point passes a version-aware
 * callback to the stream. Only version 1 is understood; any other version byte raises
 * SerializationException with the version in its message. A version 1 package is a timestamp, then
 * the file name, then an array of events. Each event is a Guid, then one byte cast to
 * RecordReason, then one byte of offset seconds.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors.LogicalSensors.Dvr;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr.Serialization
{
	public class DvrRecordReasonPackageReader : ICustomReader<DvrRecordReasonPackage>
	{
		DvrRecordReasonPackage ICustomReader<DvrRecordReasonPackage>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadDvrRecordReasonPackageWithVersion);
		}

		private static DvrRecordReasonPackage ReadDvrRecordReasonPackageWithVersion(DeserializationStream stream, byte version)
		{
			if (version == 1)
				return ReadDvrRecordReasonPackageV1(stream);
			throw new SerializationException(string.Format("DvrRecordReasonPackageReader, not supported version {0}", version));
		}
		private static DvrRecordReasonPackage ReadDvrRecordReasonPackageV1(DeserializationStream stream)
		{
			var timestamp = stream.ReadDateTime();
			var fileName = stream.ReadString();
			var events = stream.ReadArray(ReadDvrRecordEvent);
			return new DvrRecordReasonPackage
			{
				Timestamp = timestamp,
				FileName = fileName,
				Events = events
			};
		}

		private static DvrRecordEvent ReadDvrRecordEvent(DeserializationStream stream)
		{
			var eventId = stream.ReadGuid();
			// An enum cast does not check its value, so any byte from 0 to 255 becomes a
			// RecordReason whether or not a member has that number.
			var eventType = (RecordReason) stream.ReadByte();
			var offsetSeconds = stream.ReadByte();
			return new DvrRecordEvent
			{
				EventId = eventId,
				EventType = eventType,
				OffsetSeconds = offsetSeconds
			};
		}
	}
}
