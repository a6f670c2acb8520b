/*
 * Describes one scheduled report task: the reports and targets, recipients and blind-copy
 * recipients, schedule, cultures, time zone, account and output format.
 */
using System;
using System.Globalization;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	public class ReportSchedulingTaskDto
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public ReportTargetCollection ReportTargets { get; set; }

		public string[] EMails { get; set; }

		public string[] BlindCopyEMails { get; set; }

		public ReportSettingsTemplate[] Templates { get; set; }

		public ISchedulingPeriodSettings TimeSettings { get; set; }

		public SchedulingPeriod SchedulingPeriod { get; set; }

		public CultureInfo Culture { get; set; }

		public CultureInfo CultureUi { get; set; }

		public ScoutTimeZoneInfo TimeZone { get; set; }

		public int AccountId { get; set; }

		public ReportRenderFormat OutputFormat { get; set; }

		/// <summary>
		/// True only when SchedulingPeriod is OneTime, and false for every other value.
		/// </summary>
		public bool IsOneTime
		{
			get { return SchedulingPeriod == SchedulingPeriod.OneTime; }
		}
	}
}
