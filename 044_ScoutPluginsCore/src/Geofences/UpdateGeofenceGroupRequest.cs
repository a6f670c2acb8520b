namespace Scout.Plugins.Core.Geofences
{
    public class UpdateGeofenceGroupRequest
    {
        /// <summary>
        /// The flags below decide whether the group's new color, visibility and geocoding settings
        /// are also copied to the geofences in the group; when a flag is false, only the group
        /// itself changes for that setting.
        /// </summary>
        public GeofenceGroupDto UpdatedGroup { get; set; }
        /// <summary>
        /// Indicates whether group geofences color should me changed to the updated group color
        /// </summary>
        public bool IsGroupGeofencesColorChanged { get; set; }
        /// <summary>
        /// Indicates whether group geofences visibility should me changed to the updated group visibility
        /// </summary>
        public bool IsGroupGeofencesVisibilityChanged { get; set; }
        /// <summary>
        /// Indicates whether group geofences use in geocoding should me changed to the updated group use in geocoding
        /// </summary>
        public bool IsGroupGeofencesUseInGeocodingChanged { get; set; }
    }
}
