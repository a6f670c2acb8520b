/*
 * Holds one optional maximum speed value; a null value is written by the serializers as a false
 * flag with no number after it.
 */
using System;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed
{
    public class TrackMaxSpeedSlice : ISliceData
    {
        public Double? MaxSpeedKmh { get; private set; }

        public TrackMaxSpeedSlice(double? maxSpeedKmh)
        {
            MaxSpeedKmh = maxSpeedKmh;
        }
    }
}
