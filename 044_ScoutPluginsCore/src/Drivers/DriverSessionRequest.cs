using Scout.Infrastructure;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Create a new object to request driver session data
    /// </summary>
    public class DriverSessionRequest
    {
        /// <summary>
        /// Create a new request to get driving sessions for a given date range
        /// </summary>
        public DriverSessionRequest(int[] driverIds, DateTimeRange dateTimeRange)
        {
            // The array is kept by reference, so later changes by the caller show through
            // DriverIds; null or empty is stored unchecked.
            DriverIds = driverIds;
            DateTimeRange = dateTimeRange;
        }

        /// <summary>
        /// Collection of driver ids to request
        /// </summary>
        public int[] DriverIds { get; private set; }

        /// <summary>
        /// The date range to retrieve driving sessions
        /// </summary>
        public DateTimeRange DateTimeRange { get; private set; }
    }
}
