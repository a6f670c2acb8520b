/*
 * Wraps the rendered report bytes, which are set once through the constructor.
 */
namespace Scout.Plugins.Core.Reports.Rendering
{
	public class ReportRenderResponse
	{
		public byte[] Data
		{
			get;
			private set;
		}

		public ReportRenderResponse (byte[] data)
		{
			Data = data;
		}
	}
}
