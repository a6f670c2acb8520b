using System;

namespace Scout.Plugins.Core.TerminalSpams
{
	/// <summary>
	/// How many days a terminal sent too many messages, and its busiest day (null when unknown).
	/// </summary>
	public class TerminalSpamDayInfo
	{
		public TerminalSpamDayInfo(int terminalId, int spamDayCount, long? maxMessagesPerDay, DateTime? maxMessagesDay)
		{
			TerminalId = terminalId;
			SpamDayCount = spamDayCount;
			MaxMessagesPerDay = maxMessagesPerDay;
			MaxMessagesDay = maxMessagesDay;
		}

		public int TerminalId { get; }

		public int SpamDayCount { get; }

		public long? MaxMessagesPerDay { get; }

		public DateTime? MaxMessagesDay { get; }
	}
}
