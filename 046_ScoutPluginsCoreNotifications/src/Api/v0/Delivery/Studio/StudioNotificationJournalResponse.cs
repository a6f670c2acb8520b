/*
 * Carries either a list of journal entries with a time offset or an error with optional text.
 */
using System;
using System.Collections.Generic;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public sealed class StudioNotificationJournalResponse
    {
		public readonly IReadOnlyCollection<StudioNotificationJournalEntry> Entries;
		public readonly StudioNotificationError? Error;
		public readonly string ErrorText;
		public readonly TimeSpan? LocalTimeOffset;

		internal StudioNotificationJournalResponse(IReadOnlyCollection<StudioNotificationJournalEntry> entries, StudioNotificationError? error, string errorText, TimeSpan? localTimeOffset)
		{
			Entries = entries;
			Error = error;
			ErrorText = errorText;
			LocalTimeOffset = localTimeOffset;
		}

		/// <summary>
		/// Entries and LocalTimeOffset stay null, so callers check Error before using the entries.
		/// </summary>
		public StudioNotificationJournalResponse(StudioNotificationError error, string errorText = null)
		{
			Error = error;
			ErrorText = errorText;
		}


		/// <summary>
		/// Error stays null here, which marks success.
		/// </summary>
		public StudioNotificationJournalResponse(IReadOnlyCollection<StudioNotificationJournalEntry> entries, TimeSpan? localTimeOffset)
		{
			LocalTimeOffset = localTimeOffset;
			Entries = entries;
		}


		/// <summary>
		/// Lets a method return a bare StudioNotificationError where a response is expected.
		/// </summary>
		public static implicit operator StudioNotificationJournalResponse(StudioNotificationError error)
		{
			return new StudioNotificationJournalResponse(error);
		}
    }
}
