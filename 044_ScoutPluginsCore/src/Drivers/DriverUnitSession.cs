/*
 * Pairs an optional driver id and an optional unit id with a time range, describing one
 * driver-on-unit session; the constructor only stores its three arguments.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverUnitSession
    {
        public DriverUnitSession(
            int? driverId,
            int? unitId,
            DateTimeRange range)
        {
            this.DriverId = driverId;
            this.UnitId = unitId;
            this.Period = range;
        }

        public int? DriverId { get; set; }

        public int? UnitId { get; set; }

        public DateTimeRange Period { get; set; }

    }
}
