namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Specifies target geofence group for a geofence.
    /// </summary>
    public class MoveGeofenceToGroupRequest
    {
        /// <summary>
        /// Both ids refer to existing objects: the geofence to move and the group that receives it.
        /// </summary>
        public int GeofenceId { get; set; }
        public int TargetGroupId { get; set; }
    }
}
