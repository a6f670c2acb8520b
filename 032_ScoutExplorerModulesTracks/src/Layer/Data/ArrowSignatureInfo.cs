/*
 * Holds, as a plain mutable struct, everything needed to draw one arrow signature: its location
 * and point, box spacing, border, background, fonts and text pieces.
 */
using System.Windows;
using System.Windows.Media;

using Scout.Infrastructure.Geo;

using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
	public struct ArrowSignatureInfo
	{
		public Location Location;
		public Point Point;
		public Thickness Margin;
		public Thickness Padding;
		public BoundLineInfo Border;
		public Color BackgroundColor;
		public FontInfo DateFont;
		public FontInfo TimeFont;
		public FontInfo SpeedFont;
		public string DateText;
		public string TimeText;
		public string TimeSecondsText;
		public string SpeedText;
		/// <summary>
		/// A width, not a string, kept between the text parts.
		/// </summary>
		public double SpaceBetweenTextPartsWidth;
	}
}
