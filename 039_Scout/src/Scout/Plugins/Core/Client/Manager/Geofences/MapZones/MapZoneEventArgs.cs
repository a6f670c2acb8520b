/*
 * Carries one zone and one group to handlers of ZoneAdded and ZoneRemoved; both are set once in
 * the constructor and are read-only to outside code.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneEventArgs : EventArgs
    {
        private MapZone zone;

        private MapZoneGroup group;

        public MapZone Zone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.zone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.zone = value;
            }
        }

        public MapZoneGroup Group
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.group;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.group = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneEventArgs(MapZone zone, MapZoneGroup group)
        {
            // MapZoneCollection passes a freshly built, empty group here, so its handlers cannot
            // use Group to find the group that owns the collection.
            this.Zone = zone;
            this.Group = group;
        }
    }
}
