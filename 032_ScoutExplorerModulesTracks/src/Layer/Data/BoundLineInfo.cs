/*
 * Describes a bordered line to draw: its path as both locations and points, its stroke style, and
 * its coloring.
 */
using System.Windows;

using Scout.Infrastructure.Geo;

using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
	public struct BoundLineInfo
	{
		public Location[] Locations;
		public Point[] Points;
		public double StrokeThickness;
		public double[] DashArray;
		public CornerRadius CornerRadius;
		public TrackColoringInfo StrokeColoring;
		public System.Windows.Media.Color StrokeColor;
		public bool IsDark;
		/// <summary>
		/// Nullable, so it is null when no outer rectangle is given.
		/// </summary>
		public Area? OuterRect;
	}
}
