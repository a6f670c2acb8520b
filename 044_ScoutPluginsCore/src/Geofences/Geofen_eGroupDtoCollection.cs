/*
 * Carries a flag and an array of geofence group objects, without logic.
 */
namespace Scout.Plugins.Core.Geofences
{
	public class GeofenсeGroupDtoCollection
	{
		public GeofenсeGroupDtoCollection()
		{
		}
        public bool CanAddGroups
        {
            get;
            set;
        }
        /// <summary>
        /// Null until assigned, since the constructor leaves it unset.
        /// </summary>
        public GeofenceGroupDto[] GeofenceGroups
        {
            get;
            set;
        }
    }
}
