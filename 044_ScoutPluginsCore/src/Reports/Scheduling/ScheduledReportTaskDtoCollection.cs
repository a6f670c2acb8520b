using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Контейнер, в котором передача по HTTP информация о множестве регламентной задачи
	/// </summary>
	public sealed class ScheduledReportTaskDtoCollection
	{
		/// <summary>
		/// Splits older tasks into running and interrupted lists.
		/// </summary>
		public ScheduledReportTaskDtoCollection(
			IReadOnlyList<ScheduledReportTaskDto> runningTasks,
			IReadOnlyList<ScheduledReportTaskDto> interruptedTasks)
		{
			RunningTasks = runningTasks;
			InterruptedTasks = interruptedTasks;
		}

		public IReadOnlyList<ScheduledReportTaskDto> RunningTasks { get; private set; }
		public IReadOnlyList<ScheduledReportTaskDto> InterruptedTasks { get; private set; }
	}
}
