using System;

namespace Scout.Plugins.Core.TerminalSpams
{
	/// <summary>
	/// Asks for the number of messages of the given objects over a period (UTC).
	/// </summary>
	public class ObjectsMessageCountRequest
	{
		public int[] ObjectIds { get; set; }

		public DateTime PeriodBeginUtc { get; set; }

		public DateTime PeriodEndUtc { get; set; }
	}
}
