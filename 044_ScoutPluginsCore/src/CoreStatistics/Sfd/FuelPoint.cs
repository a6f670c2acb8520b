/*
 * One fuel-volume sample: a timestamp and a volume in litres, both assigned only by the
 * constructor because their setters are private.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    public struct FuelPoint
    {
        public DateTime Timestamp { get; private set; }

        public double FuelVolumeL { get; private set; }

        public FuelPoint(DateTime timestamp, double fuelVolumeL)
            : this()
        {
            Timestamp = timestamp;
            FuelVolumeL = fuelVolumeL;
        }
    }
}
