namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Group list reply, which also reports whether the caller may create new groups.
    /// </summary>
    public class GeofenceGroupDtoCollection
    {
        /// <summary>
        /// Indicates whether user has permissions to add new groups
        /// </summary>
        public bool CanAddGroups { get; set; }
        /// <summary>
        /// Collection of geofence groups
        /// </summary>
        public GeofenceGroupDto[] GeofenceGroups { get; set; }
    }
}
