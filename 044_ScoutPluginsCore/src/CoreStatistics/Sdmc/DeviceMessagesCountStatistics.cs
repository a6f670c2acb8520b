/*
 * Statistics result carrying a message count plus optional timestamps of the first and last
 * messages.
 */
#region Using Directives

using System;
using Scout.Plugins.Core.Statistics;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sdmc
{
	public class DeviceMessagesCountStatistics : IStatistics
	{
		#region Public Properties

		public long MessagesCount { get; set; }

		public DateTime? FirstMessageTimestamp { get; set; }

		public DateTime? LastMessageTimestamp { get; set; }

		#endregion
	}
}
