/*
 * Describes a journal query: a chunk size, a begin–end time range, and an optional unit ID; the
 * constructor takes these in the order they are serialized.
 */
using System;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public sealed class StudioNotificationJournalRequest
    {
		public readonly Int32? UnitId;
		public readonly Int32 ChunkSize;
		public readonly DateTime Begin;
		public readonly DateTime End;

		public StudioNotificationJournalRequest(Int32 chunkSize, DateTime begin, DateTime end, Int32? unitId)
		{
			UnitId = unitId;
			ChunkSize = chunkSize;
			Begin = begin;
			End = end;
		}
    }
}
