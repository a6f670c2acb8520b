/*
 * Holds one fuel event: its name, type, time, volume, address and an optional location, all
 * settable with no checks.
 */
using System;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdFuelEvent
    {
        public string EventName { get; set; }
        public RfdStatisticsFuelEventType EventType { get; set; }
        public DateTime Timestamp { get; set; }
        public double VolumeL { get; set; }
        public string Address { get; set; }
        public Location? Location { get; set; }
    }

}
