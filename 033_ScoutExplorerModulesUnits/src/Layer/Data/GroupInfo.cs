/*
 * A plain data record with what is needed to draw one group: image, polygon, bordered text,
 * margins, enclosing rectangle, center location and area outline.
 */
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using System.Windows;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	class GroupInfo
	{
		public int Id;
		public ImageInfo GroupImage;
		public PolygonInfo GroupPolygon;
		public BorderedTextInfo Text;
		public Thickness ImageAndSignatureMargin;
		public RectangleInfo EnclosingRectangle;
		public Location CenterLocation;
		public Area Area;
		public Location[] AreaLocations;
	}
}
