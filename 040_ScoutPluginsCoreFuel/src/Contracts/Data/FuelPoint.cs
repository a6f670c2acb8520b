using System;
using System.Diagnostics;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// One fuel level the algorithm works on (resampled or filtered): a value type, so lists of
    /// points can be copied and rebuilt by the filters without sharing state.
    /// </summary>
    [DebuggerDisplay("{VolumeL} L at {Timestamp}")]
    public struct FuelPoint
    {
        public FuelPoint(double volumeL, DateTime timestamp)
            : this()
        {
            VolumeL = volumeL;
            Timestamp = timestamp;
        }

        public double VolumeL { get; private set; }

        public DateTime Timestamp { get; private set; }
    }
}
