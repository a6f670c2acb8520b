/*
 * Mutable holder of min/max pairs for an event slice's period begin and end (as Int64
 * millisecond-style values), begin and end fuel volumes, latitude, longitude and geofence count.
 * Each pair describes one range. Every property defaults to zero until set.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization.Standard
{
    internal class IxvozoEventSliceBoundsInfo
    {
        public Int64 PeriodBeginMinMs { get; set; }
        public Int64 PeriodBeginMaxMs { get; set; }
        public Int64 PeriodEndMinMs { get; set; }
        public Int64 PeriodEndMaxMs { get; set; }
        public Double BeginFuelVolumeMinL { get; set; }
        public Double BeginFuelVolumeMaxL { get; set; }
        public Double EndFuelVolumeMinL { get; set; }
        public Double EndFuelVolumeMaxL { get; set; }
        public Double LatitudeMin { get; set; }
        public Double LatitudeMax { get; set; }
        public Double LongitudeMin { get; set; }
        public Double LongitudeMax { get; set; }
        public Int32 GeofenceCountMin { get; set; }
        public Int32 GeofenceCountMax { get; set; }
    }
}
