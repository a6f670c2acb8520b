/*
 * Names one driver by an optional numeric id and a name.
 */
namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    public class FdsUnitsDriver
    {
        public int? DriverId { get; set; }

        public string DriverName { get; set; }
    }
}
