using System.Runtime.Serialization;

namespace Scout.Plugins.Core.GeoZones
{
    /// <summary>
    /// With DataContract and EnumMember, data contract serialization writes the member name.
    /// Renaming a member changes the serialized form.
    /// </summary>
    [DataContract]
    public enum GeozoneType : byte
    {
        [EnumMember]
        Unknown = 0x00,
        [EnumMember]
        Rectangle = 0x01,
        [EnumMember]
        Ellipse = 0x02,
        [EnumMember]
        Polygon = 0x03,
        [EnumMember]
        Tunnel = 0x04,
        /// <summary>
        /// Every new member needs its own EnumMember. Data contract serialization rejects values of
        /// unmarked members.
        /// </summary>
        [EnumMember]
        Poi = 0x05,
        /// <summary>
        /// The polygon of an area measured on the map by the square measure module; it is never stored as a zone.
        /// </summary>
        [EnumMember]
        Measure = 0x06,
        [EnumMember]
        Street = 0x07,
        /// <summary>
        /// The names the geofences module uses for the same shapes; unmarked, so they are
        /// written under the marked names above.
        /// </summary>
        Circle = Ellipse,
        Corridor = Tunnel,
        RoutePoint = Poi,
        POI = Poi
    }
}
