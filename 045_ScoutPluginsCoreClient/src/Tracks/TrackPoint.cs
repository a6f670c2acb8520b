/*
 * Holds one point of a track: time, location, optional speed and heading angle, and a movement
 * flag.
 */
using System;

using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TrackPoint
    {
        public DateTime Timestamp { get; set; }
        public Location Location { get; set; }
        public double? Speed { get; set; }
        public double? Angle { get; set; }
        public bool IsMovement { get; set; }
    }
}
