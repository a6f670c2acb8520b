/*
 * Wraps an array of report scheduling tasks.
 */
namespace Scout.Plugins.Core.Reports.Scheduling
{
	public class ReportSchedulingTaskDtoCollection
	{
		#region Public Properties

		public ReportSchedulingTaskDto[] ReportTasks { get; set; }

		#endregion
	}
}
