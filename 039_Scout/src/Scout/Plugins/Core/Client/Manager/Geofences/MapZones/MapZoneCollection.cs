/*
 * Keeps map zones in order and also chains each zone to its neighbours through PrevZone and
 * NextZone, so a zone can reach the one before and after it without the list. Add, Remove and the
 * indexer setter edit those links together with the underlying list. Add and Remove also raise
 * ZoneAdded and ZoneRemoved so an owner, such as a group, can react. The description-based Add and
 * both AddRange overloads all go through Add(MapZone), so they get the same linking and events as
 * single adds.
 */
using Scout.Infrastructure.Geo;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneCollection : System.Collections.CollectionBase
    {
        public event MapZoneEventHandler ZoneAdded;

        public event MapZoneEventHandler ZoneRemoved;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnZoneAdded(object sender, MapZoneEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot leave a null to invoke.
            MapZoneEventHandler zoneAdded = ZoneAdded;
            if (zoneAdded != null)
            {
                zoneAdded(sender, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnZoneRemoved(object sender, MapZoneEventArgs e)
        {
            MapZoneEventHandler zoneRemoved = ZoneRemoved;
            if (zoneRemoved != null)
            {
                zoneRemoved(sender, e);
            }
        }

        public MapZone this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (MapZone)base.List[index];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing slot i splices the new zone into the chain: the old zone's links are
                // cleared, and the neighbours at i-1 and i+1 (none at the ends) point to the new
                // value. For example, with A,B,C, setting index 1 to D gives A.Next=D, D.Prev=A,
                // D.Next=C and C.Prev=D.
                MapZone oldZone = (MapZone)base.List[index];
                oldZone.PrevZone = null;
                oldZone.NextZone = null;
                MapZone prevZone = index > 0 ? (MapZone)base.List[index - 1] : null;
                MapZone nextZone = index < base.Count - 1 ? (MapZone)base.List[index + 1] : null;
                if (value != null)
                {
                    value.PrevZone = prevZone;
                    value.NextZone = nextZone;
                }
                if (prevZone != null)
                {
                    prevZone.NextZone = value;
                }
                if (nextZone != null)
                {
                    nextZone.PrevZone = value;
                }
                base.List[index] = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(MapZone zone)
        {
            if (base.Count > 0)
            {
                MapZone mapZone = (MapZone)base.List[base.Count - 1];
                mapZone.NextZone = zone;
                zone.PrevZone = mapZone;
            }
            // The event fires before the zone is in the list, so a handler sees it linked to its
            // predecessor but not yet counted. The group in the args is a new, empty MapZoneGroup,
            // not a group that holds this collection.
            this.OnZoneAdded(this, new MapZoneEventArgs(zone, new MapZoneGroup()));
            base.List.Add(zone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(MapZone zone)
        {
            // Neighbours are bridged first, so for A,B,C removing B leaves A.Next=C and C.Prev=A.
            // B's own links are cleared only after ZoneRemoved, so handlers still see where it
            // sat.
            if (zone.PrevZone != null)
            {
                zone.PrevZone.NextZone = zone.NextZone;
            }
            if (zone.NextZone != null)
            {
                zone.NextZone.PrevZone = zone.PrevZone;
            }
            this.OnZoneRemoved(this, new MapZoneEventArgs(zone, new MapZoneGroup()));
            zone.NextZone = null;
            zone.PrevZone = null;
            base.List.Remove(zone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string description, MapZoneShapeType shapeType, double southLat, double westLon, double northLat, double eastLon, Color color, bool visible, bool adressSearch, int idZone, int idGroup)
        {
            MapZone newZone = new MapZone(description, shapeType, southLat, westLon, northLat, eastLon, color, visible, adressSearch, idZone, idGroup);
            this.Add(newZone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(MapZone zone)
        {
            // Matches by reference, because both sides are compared as object; IndexOf instead
            // uses the list's Equals-based search.
            foreach (object current in this)
            {
                if (current == zone)
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(MapZone zone)
        {
            return base.List.IndexOf(zone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(System.Collections.Generic.List<MapZone> zones)
        {
            using (System.Collections.Generic.List<MapZone>.Enumerator enumerator = zones.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MapZone current = enumerator.Current;
                    this.Add(current);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(MapZoneCollection zones)
        {
            // The zones are the same instances, not copies, and Add rewrites each one's PrevZone
            // to this collection's last zone.
            for (int i = 0; i < zones.Count; i++)
            {
                MapZone zone = zones[i];
                this.Add(zone);
            }
        }
    }
}
