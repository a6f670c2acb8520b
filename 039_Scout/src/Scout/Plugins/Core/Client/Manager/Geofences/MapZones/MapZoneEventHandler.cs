/*
 * Delegate for map zone event handlers, taking the sender and MapZoneEventArgs.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public delegate void MapZoneEventHandler(object sender, MapZoneEventArgs e);
}
