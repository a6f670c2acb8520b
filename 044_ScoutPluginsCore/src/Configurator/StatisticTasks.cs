/*
 * Per-state task counts returned by the statistics query for a TasksRequest.
 */
namespace Scout.Plugins.Core.Configurator
{
	public class StatisticTasks
	{
		public int WaitingTaskCount { get; set; }

		public int FlashingTaskCount { get; set; }

		public int FinishedTaskCount { get; set; }

		public int UnavailableTaskCount { get; set; }

		public int AbortedTaskCount { get; set; }
	}
}
