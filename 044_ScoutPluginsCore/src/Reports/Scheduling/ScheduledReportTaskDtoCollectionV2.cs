using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Контейнер, в котором передача по HTTP информация о множестве регламентной задачи
	/// </summary>
	public sealed class ScheduledReportTaskDtoCollectionV2
	{
		/// <summary>
		/// Splits version 2 tasks into running and interrupted lists.
		/// </summary>
		public ScheduledReportTaskDtoCollectionV2(
			IReadOnlyList<ScheduledReportTaskDtoV2> runningTasks,
			IReadOnlyList<ScheduledReportTaskDtoV2> interruptedTasks)
		{
			RunningTasks = runningTasks;
			InterruptedTasks = interruptedTasks;
		}

		public IReadOnlyList<ScheduledReportTaskDtoV2> RunningTasks { get; private set; }
		public IReadOnlyList<ScheduledReportTaskDtoV2> InterruptedTasks { get; private set; }
	}
}
