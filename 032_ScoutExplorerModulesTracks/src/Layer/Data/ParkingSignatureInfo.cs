/*
 * Bundles what a parking signature needs: optional sign and panel images, number and duration text
 * with their fonts and margins, and begin and end date and time strings.
 */
using System.Windows;

using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Client.Drawing;

using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
	public struct ParkingSignatureInfo
	{
		public Location Location;
		public Point Point;
		/// <summary>
		/// Sign and Panel are nullable, so either image may be absent.
		/// </summary>
		public ImageInfo? Sign;
		public ImageInfo? Panel;
		public FontInfo NumberFont;
		public string NumberText;
		public Thickness NumberMargin;
		public FontInfo DurationFont;
		public string DurationText;
		public Thickness DurationMargin;
		public Thickness DateTimeMargin;
		public FontInfo DateFont;
		public FontInfo TimeFont;
		public string DateBeginText;
		public string TimeBeginText;
		public string DateEndText;
		public string TimeEndText;
		public double SpaceBetweenDatePartsWidth;
	}
}
