using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Обобщённая информация о цели рассылки (физ. лицо, подразделение, компания)
	/// </summary>
	public sealed class ScheduledReportTargetCollectionDto
	{
		/// <summary>
		/// Groups one target kind with the ids of the concrete targets of that kind.
		/// </summary>
		public ScheduledReportTargetCollectionDto(
			ScheduledReportTargetInfo reportTargetInfo,
			IReadOnlyList<int> targetIds)
		{
			ReportTargetInfo = reportTargetInfo;
			TargetIds = targetIds;
		}

		public ScheduledReportTargetInfo ReportTargetInfo { get; private set; }
		public IReadOnlyList<int> TargetIds { get; private set; }
	}
}
