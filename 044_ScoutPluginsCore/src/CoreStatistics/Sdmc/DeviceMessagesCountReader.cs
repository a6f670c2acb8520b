/*
 * Deserializes a message-count statistics object, which may be null, from a DeserializationStream.
 * The IStatistics Read only delegates to the typed Read, so both paths share one format.
 */
#region Using Directives

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sdmc
{
	public class DeviceMessagesCountReader : ICustomReader<DeviceMessagesCountStatistics>,
	                                         ICustomReader<IStatistics>
	{
		public DeviceMessagesCountStatistics Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		#region Methods

		private static DeviceMessagesCountStatistics ReadStatistics(DeserializationStream stream)
		{
			// The order matches DeviceMessagesCountWriter: the Int64 count, then the first and
			// last timestamps, each nullable.
			long messagesCount = stream.ReadInt64();
			System.DateTime? firstMessageTimestamp = stream.ReadNullable(stream.ReadDateTime);
			System.DateTime? lastMessageTimestamp = stream.ReadNullable(stream.ReadDateTime);

			return new DeviceMessagesCountStatistics { MessagesCount = messagesCount, FirstMessageTimestamp = firstMessageTimestamp, LastMessageTimestamp = lastMessageTimestamp };
		}

		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			return Read(stream);
		}

		#endregion
	}
}
