/*
 * Carries what a renderer needs: a report, its report type id and the output format.
 */
using System;

namespace Scout.Plugins.Core.Reports.Rendering
{
	public class ReportRenderRequest
	{
		public Guid ReportTypeId
		{
			get; set;
		}

		public IReport Report
		{
			get; set;
		}

		public ReportRenderFormat OutputFormat
		{
			get; set;
		}
	}
}
