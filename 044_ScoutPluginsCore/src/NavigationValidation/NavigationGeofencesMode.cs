/*
 * Geofence handling modes start at 1, so zero matches no member.
 */
namespace Scout.Plugins.Core.NavigationValidation
{
	public enum NavigationGeofencesMode : byte
	{
		DontUse = 1,
		SetEmptyNavigInsideGeofences,
		UseNextPriorityInsideGeofences
	}
}
