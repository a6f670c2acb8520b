/*
 * Pairs a balloon marker with the location and point where it is drawn.
 */
using System.Windows;

using Scout.Infrastructure.Geo;

using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
	public struct MarkerInfo
	{
		public BalloonInfo Marker;
		public Location Location;
		public Point Point;
	}
}
