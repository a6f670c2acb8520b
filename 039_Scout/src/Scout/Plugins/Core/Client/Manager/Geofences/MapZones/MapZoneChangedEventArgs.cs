/*
 * Carries the data for a notice that a zone changed: the zone before, the zone after and a group
 * name, all fixed when the object is built. The public properties read three private fields, and
 * their setters are private, so only the constructor fills them.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneChangedEventArgs : EventArgs
    {
        private MapZone oldZone;

        private MapZone newZone;

        private string groupName;

        public MapZone OldZone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.oldZone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.oldZone = value;
            }
        }

        public MapZone NewZone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.newZone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.newZone = value;
            }
        }

        public string GroupName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.groupName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.groupName = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneChangedEventArgs(MapZone oldZone, MapZone newZone, string groupName)
        {
            this.OldZone = oldZone;
            this.NewZone = newZone;
            this.GroupName = groupName;
        }
    }
}
