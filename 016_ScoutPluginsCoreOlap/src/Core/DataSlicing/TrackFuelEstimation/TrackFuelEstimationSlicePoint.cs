/*
 * Immutable fuel sample: a timestamp, total fuel in litres and an opened flag. The constructor
 * chains to this() so the struct may assign its auto-properties.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation
{
    public struct TrackFuelEstimationSlicePoint
    {
        public DateTime TimestampUtc { get; private set; }
        public double TotalFuelL { get;private set; }
        public bool IsOpenned { get; private set; }

        public TrackFuelEstimationSlicePoint(DateTime timestampUtc, double totalFuelL, bool isOpenned)
            : this()
        {
            TimestampUtc = timestampUtc;
            TotalFuelL = totalFuelL;
            IsOpenned = isOpenned;
        }
    }
}
