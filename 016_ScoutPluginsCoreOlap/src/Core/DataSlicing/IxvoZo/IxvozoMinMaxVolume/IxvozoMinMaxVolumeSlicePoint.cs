/*
 * Immutable pair of a timestamp and a fuel volume, used for a tank's minimum or maximum point; the
 * constructor stores both values as given, with no conversion or check.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume
{
    public struct IxvozoMinMaxVolumeSlicePoint
    {
        public IxvozoMinMaxVolumeSlicePoint(DateTime timestamp, double fuelVolumeL) : this()
        {
            Timestamp = timestamp;
            FuelVolumeL = fuelVolumeL;
        }

        public DateTime Timestamp { get; private set; }

        public double FuelVolumeL { get; private set; }
    }
}
