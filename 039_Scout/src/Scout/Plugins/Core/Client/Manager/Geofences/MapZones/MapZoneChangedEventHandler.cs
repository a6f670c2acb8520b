/*
 * Delegate for map zone change handlers, taking the sender and MapZoneChangedEventArgs.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public delegate void MapZoneChangedEventHandler(object sender, MapZoneChangedEventArgs e);
}
