/*
 * A fluent template builder: UseBody, UseResourceTemplate and SetReportData return the builder so
 * calls chain, and Build or BuildBytesArray produces the output.
 */
namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
	public interface IReportTemplateBuilder
	{
		IReportTemplateBuilder UseBody(byte[] reportTemplateBody);

		IReportTemplateBuilder UseResourceTemplate(string resourceName);

		IReportTemplateBuilder SetReportData(Scout.Plugins.Core.Reports.DataSourceReports.ICustomReportStatistics[] statisticsData);

		object Build();

		byte[] BuildBytesArray();
	}
}
