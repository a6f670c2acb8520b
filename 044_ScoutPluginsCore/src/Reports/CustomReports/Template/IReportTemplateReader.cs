/*
 * Takes a template body and then returns the custom report settings found in it.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
	public interface IReportTemplateReader
	{
		IReportTemplateReader UseBody(byte[] reportTemplateBody);

		IReadOnlyCollection<ICustomReportSettings> GetCustomReportSettings();
	}
}
