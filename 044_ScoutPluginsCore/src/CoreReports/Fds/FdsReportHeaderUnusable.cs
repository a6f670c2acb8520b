/*
 * Plain property bag for header texts and period bounds: a title, period labels with begin and end
 * times, a user name with its title, a period title and support text.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportHeaderUnusable
	{
		#region ReportHeader

		public string Title { get; set;}
		public string PeriodFromText { get; set; }
		public DateTime BeginDateTime { get; set; }
		public string PeriodToText { get; set; }
		public DateTime EndDateTime { get; set; }
		public string UserName { get; set; }
		public string UserNameTitle { get; set; }
		public string PeriodTitle { get; set; }
		public string SupportInfoText { get; set; }
		#endregion
	}
}
