namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Carries a whole page of edits in a single request: upserts in one array and deletions by id
    /// in the other.
    /// </summary>
    public class SaveGeofencePageChangesRequest
    {
        /// <summary>
        /// Updated geofences. Can contain new and edited geofences
        /// </summary>
        public GeofenceDto[] UpdatedGeofences { get; set; }
        /// <summary>
        /// IDs of deleted geofences
        /// </summary>
        public int[] DeletedGeofencesIds { get; set; }
    }
}
