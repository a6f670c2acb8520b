/*
 * Pairs a UTC timestamp with a message count as a small mutable struct.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.DeviceMessages
{
    public struct DeviceMessagesSlicePoint
    {
        public DateTime TimestampUtc { get; set; }

        public long MessagesCount { get; set; }

        public DeviceMessagesSlicePoint(DateTime timestampUtc, long value)
            : this()
        {
            this.TimestampUtc = timestampUtc;
            this.MessagesCount = value;
        }
    }
}
