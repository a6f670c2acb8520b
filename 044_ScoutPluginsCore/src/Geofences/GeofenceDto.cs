/*
 * Holds one geofence with its group, type, shape, display flags, color and role, and can produce a
 * copy of itself.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Geofences
{
    public class GeofenceDto
    {
        public int Id { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public GeozoneType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public Location[] Locations { get; set; }
        public double? Thickness { get; set; }
        public Area? OuterArea { get; set; }
        public bool IsVisible { get; set; }
        public bool UseInGeocoding { get; set; }
        public ScoutColor Color { get; set; }
        public PositionRole Role { get; set; }

        /// <summary>
        /// Copies every property. Locations goes into a new array, so the clone and the source
        /// never share one array, and a null Locations becomes an empty array in the clone. Every
        /// other property, OuterArea and Color included, is assigned directly.
        /// </summary>
        public GeofenceDto Clone()
        {
            var locations = Locations ?? new Location[] { };
            var locationsCopy = new Location[locations.Length];
            Array.Copy(locations, locationsCopy, locations.Length);
            return new GeofenceDto
            {
                Id = Id,
                GroupId = GroupId,
                GroupName = GroupName,
                Type = Type,
                Thickness = Thickness,
                Name = Name,
                Description = Description,
                Locations = locationsCopy,
                OuterArea = OuterArea,
                IsVisible = IsVisible,
                UseInGeocoding = UseInGeocoding,
                Color = Color,
                Address = Address,
                Role = Role,
            };
        }
    }
}
