using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// GeozoneArea.Contains after the outline of a zone already tested has been changed.
    /// </summary>
    public class GeozoneAreaOutlineChangeTests
    {
        [Fact]
        public void ContainsUsesTheBoxOfTheNewOutline()
        {
            var area = new GeozoneArea(GeozoneType.Polygon)
            {
                Locations = new[] { new Location(60.00, 30.00), new Location(60.01, 30.00), new Location(60.01, 30.01), new Location(60.00, 30.01) }
            };
            Assert.False(area.Contains(new Location(60.015, 30.015)));

            // The zone is moved north-east so that it covers the point tested above.
            area.Locations = new[] { new Location(60.01, 30.01), new Location(60.02, 30.01), new Location(60.02, 30.02), new Location(60.01, 30.02) };

            Assert.True(area.Contains(new Location(60.015, 30.015)));
        }
    }
}
