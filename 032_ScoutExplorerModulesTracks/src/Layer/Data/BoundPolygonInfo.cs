/*
 * Settings for drawing a filled polygon tied to one node, with its outline given as a LineInfo and
 * its fill given by track coloring.
 */
using System.Windows;

using Scout.Infrastructure.Geo;

using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
	public struct BoundPolygonInfo
	{
		public Location NodeLocation;
		public Point NodePoint;
		public Point[] Points;
		public LineInfo Border;
		public TrackColoringInfo FillColoring;
		public bool FillIsDark;
	}
}
