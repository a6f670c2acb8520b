/*
 * Holds a finished report as a byte array, which is returned unchanged as the IRawReport data.
 */
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class PrrReport : IRawReport, IReport, ISelfRendering
	{
		public byte[] XlsxData { get; set; }

		byte[] IRawReport.Data
		{
			get
			{
				return XlsxData;
			}
		}
	}
}
