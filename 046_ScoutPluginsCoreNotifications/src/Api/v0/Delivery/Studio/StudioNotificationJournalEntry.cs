/*
 * Holds one journal record: the unit and trigger IDs, when the event ended, and an opaque byte
 * payload, serialized field by field by StudioNotificationWriter.
 */
using System;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public sealed class StudioNotificationJournalEntry
    {
		public readonly Int32 UnitId;
		public readonly Int32 TriggerId;
		public readonly DateTime EventEnd;
		public readonly Byte[] Data;

		public StudioNotificationJournalEntry(Int32 unitId, Int32 triggerId, DateTime eventEnd, Byte[] data)
		{
			UnitId = unitId;
			TriggerId = triggerId;
			EventEnd = eventEnd;
			Data = data;
		}
    }
}
