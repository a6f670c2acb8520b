using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Whether a point lies in a geofence, for each shape the geofence editor draws.
    /// </summary>
    public class GeozoneAreaTests
    {
        [Fact]
        public void ConcavePolygonExcludesItsNotchAndIncludesItsEdge()
        {
            // An L: the square 60..60.02 × 30..30.02 without its north-east quarter.
            var area = new GeozoneArea(GeozoneType.Polygon)
            {
                Locations = new[]
                {
                    new Location(60.00, 30.00), new Location(60.02, 30.00), new Location(60.02, 30.01),
                    new Location(60.01, 30.01), new Location(60.01, 30.02), new Location(60.00, 30.02),
                }
            };

            Assert.True(area.Contains(new Location(60.015, 30.005)));
            Assert.True(area.Contains(new Location(60.005, 30.015)));
            Assert.False(area.Contains(new Location(60.015, 30.015)));
            Assert.True(area.Contains(new Location(60.00, 30.01)));
            Assert.False(area.Contains(new Location(59.99, 30.01)));
        }

        [Fact]
        public void EllipseFillsItsBoxButNotItsCorners()
        {
            var area = new GeozoneArea(GeozoneType.Ellipse) { OuterArea = new Area(60.02, 30.00, 60.00, 30.04) };

            Assert.True(area.Contains(new Location(60.01, 30.02)));
            Assert.True(area.Contains(new Location(60.01, 30.039)));
            Assert.False(area.Contains(new Location(60.019, 30.038)));

            // The same shape stood upright.
            var tall = new GeozoneArea(GeozoneType.Ellipse) { OuterArea = new Area(60.04, 30.00, 60.00, 30.02) };

            Assert.True(tall.Contains(new Location(60.039, 30.01)));
            Assert.True(tall.Contains(new Location(60.02, 30.019)));
            Assert.False(tall.Contains(new Location(60.038, 30.019)));
        }

        [Fact]
        public void PoiIsACircleOfItsRadius()
        {
            var center = new Location(60.0, 30.0);
            var area = new GeozoneArea(GeozoneType.Poi) { OuterArea = GeozoneArea.GetPoiOuterArea(center, 500), Thickness = 500 };

            // 0.0036° of latitude ≈ 400 m, 0.0054° ≈ 600 m; diagonally 450 m each way is ≈ 636 m.
            Assert.True(area.Contains(new Location(60.0036, 30.0)));
            Assert.False(area.Contains(new Location(60.0054, 30.0)));
            Assert.False(area.Contains(new Location(60.00404, 30.0081)));
            Assert.Equal(500, GeozoneArea.GetRadiusFromAreaM(area.OuterArea.Value), 0);
        }

        [Fact]
        public void TunnelIsACorridorOfItsWidthAlongTheRoute()
        {
            // A 200 m wide road east, then north.
            var area = new GeozoneArea(GeozoneType.Tunnel)
            {
                Locations = new[] { new Location(60.00, 30.00), new Location(60.00, 30.02), new Location(60.01, 30.02) },
                Thickness = 200
            };

            Assert.True(area.Contains(new Location(60.0005, 30.01)));
            Assert.False(area.Contains(new Location(60.002, 30.01)));
            Assert.True(area.Contains(new Location(60.005, 30.0201)));
            Assert.False(area.Contains(new Location(60.005, 30.01)));
        }
    }
}
