using Scout.Plugins.Core.Client.Manager.Geofences.MapZones;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// A map zone of the geofences editor decides from its bounds whether a point lies inside it.
    /// </summary>
    public class MapZoneTests
    {
        [Fact]
        public void EllipseTallerThanWideHoldsPointNearItsTop()
        {
            // Bounds 10..11 lon and 50..54 lat: semi-axes 0.5 (lon) and 2 (lat), centre (10.5, 52).
            var zone = new MapZone { ShapeType = MapZoneShapeType.Ellipse };
            zone.SouthLat = 50;
            zone.WestLon = 10;
            zone.NorthLat = 54;
            zone.EastLon = 11;

            Assert.True(zone.CheckPointInZone(53.5, 10.5));
            Assert.False(zone.CheckPointInZone(52.45, 10.99));
        }
    }
}
