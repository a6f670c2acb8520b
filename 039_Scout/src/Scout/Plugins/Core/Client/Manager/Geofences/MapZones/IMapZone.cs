/*
 * Contract for a map zone with a read-only name, settable zone and group ids, a group name, an
 * area and a minimal time in zone, comparable with other zones.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public interface IMapZone : IEquatable<IMapZone>
    {
        string ZoneName { get; }

        TimeSpan MinimalTimeInZone { get; set; }

        string GroupName { get; set; }

        double Square { get; set; }

        int IdZone { get; set; }

        int IdGroup { get; set; }

    }
}
