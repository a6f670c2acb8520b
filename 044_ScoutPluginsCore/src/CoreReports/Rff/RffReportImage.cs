/*
 * Pairs the raw bytes of one report image with its title.
 */
namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportImage
	{
	    public byte[] ImageBytes { get; set; }
	    public string ImageTitle { get; set; }
	}
}
