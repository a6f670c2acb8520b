/*
 * Request for sessions on a set of units within a time range, which GetUnitSessions sends; the
 * array is stored as passed, with no copy and no null check.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Drivers
{
    public class UnitSessionRequest
    {
        public UnitSessionRequest(
            int[] unitIds,
            DateTimeRange dateTimeRange)
        {
            this.UnitsIds = unitIds;
            this.DateTimeRange = dateTimeRange;
        }

        public int[] UnitsIds { get; private set; }

        public DateTimeRange DateTimeRange { get; private set; }
    }
}
