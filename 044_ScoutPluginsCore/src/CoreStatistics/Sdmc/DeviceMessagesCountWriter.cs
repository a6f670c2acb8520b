/*
 * Writes message-count statistics as a nullable object: the Int64 count, then the first and last
 * timestamps as nullable values, in the order DeviceMessagesCountReader reads them.
 */
#region Using Directives

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sdmc
{
    public class DeviceMessagesCountWriter : ICustomWriter<DeviceMessagesCountStatistics>,
                                             ICustomWriter<IStatistics>
    {
        public void Write(SerializationStream stream, DeviceMessagesCountStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        #region Methods

        private static void WriteStatistics(SerializationStream stream, DeviceMessagesCountStatistics statistics)
        {
            stream.Write(statistics.MessagesCount);
            stream.WriteNullable(statistics.FirstMessageTimestamp, stream.Write);
            stream.WriteNullable(statistics.LastMessageTimestamp, stream.Write);
        }

        /// <summary>
        /// When called through the IStatistics interface, any other statistics type casts to null
        /// and is written as a null object.
        /// </summary>
        void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
        {
            Write(stream, data as DeviceMessagesCountStatistics);
        }

        #endregion
    }
}
