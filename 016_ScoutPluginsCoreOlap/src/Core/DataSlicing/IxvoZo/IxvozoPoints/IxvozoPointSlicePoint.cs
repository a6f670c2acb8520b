/*
 * Immutable pair of a timestamp and a fuel volume; the timestamp is stored in TimestampUtc as
 * given, and its DateTime.Kind is neither converted nor checked.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints
{
    public struct IxvozoPointSlicePoint
    {
        public IxvozoPointSlicePoint(DateTime timestamp, double fuelVolumeL) : this()
        {
            TimestampUtc = timestamp;
            FuelVolumeL = fuelVolumeL;
        }

        public DateTime TimestampUtc { get; private set; }

        public double FuelVolumeL { get; private set; }

    }
}
