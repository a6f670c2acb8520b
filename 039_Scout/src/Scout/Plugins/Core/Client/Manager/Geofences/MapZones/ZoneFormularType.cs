/*
 * Seven zone categories numbered 0 to 6, with PlanZone as the zero default.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public enum ZoneFormularType
    {
        PlanZone = 0,
        NonPlanZone = 1,
        Fatal = 2,
        Middle = 3,
        Absent = 4,
        Break = 5,
        Shift = 6
    }
}
