/*
 * Carries one geofence record for speed-profile export and import. It holds the geofence's id and
 * type, its descriptive text, and the shape data Locations, Thickness, OuterArea and Color. The
 * constructor sets each value once, and the setters are private.
 */
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedExportGeofenceDto
    {
        public int GeofenceId { get; private set; }
        public GeozoneType GeofenceType { get; private set; }

        #region Geofence info

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string Address { get; private set; }

        #endregion

        #region Geofence Properties

        public IReadOnlyList<Location> Locations { get; private set; }

        /// <summary>
        /// Nullable, so a record may carry no thickness; OuterArea is nullable in the same way.
        /// </summary>
        public double? Thickness { get; private set; }

        public Area? OuterArea { get; private set; }

        public ScoutColor Color { get; private set; }

        #endregion
        /// <summary>
        /// The addresss parameter is stored in Address. All arguments are kept as given, with no
        /// null or range checks.
        /// </summary>
        public SdSpeedExportGeofenceDto(int geofenceId, GeozoneType geofenceType, string name, string description, string addresss, IReadOnlyList<Location> locations, double? thickness, Area? outerArea, ScoutColor color)
        {
            GeofenceId = geofenceId;
            GeofenceType = geofenceType;
            Name = name;
            Description = description;
            Address = addresss;
            Locations = locations;
            Thickness = thickness;
            OuterArea = outerArea;
            Color = color;
        }
    }
}
