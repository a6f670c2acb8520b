/*
 * Describes one visit: BeginTimeUtc is written as an absolute timestamp, while the begin and end
 * of PartRangeUtc are written as offsets from the slice timestamp.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Net;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits
{
    public class GeofenceVisitSlicePeriod
    {

        public DateTime BeginTimeUtc { get; private set; } 

        public DateTimeRange PartRangeUtc { get; private set; }

        public GeofenceVisitSlicePeriod(DateTime beginTimeUtc, DateTimeRange partRangeUtc)
        {
            this.BeginTimeUtc = beginTimeUtc;
            this.PartRangeUtc = partRangeUtc;
        }

    }
}
