/*
 * One unit's row of results; apart from the integer UnitId every value is a string, so figures
 * arrive already formatted. RmpsReportWriter and RmpsReportReader store these fields in
 * alphabetical order of property name.
 */
namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReportUnit
    {
        public int UnitId { get; set; }

        public string UnitName { get; set; }

        public string MileageInShift { get; set; }

        public string TotalMileage { get; set; }

        public string TimeBegin { get; set; }

        public string TimeEnd { get; set; }

        public string MoveTime { get; set; }

        public string TotalStopTime { get; set; }

        public string StopTime { get; set; }

        public string AverageSpeed { get; set; }

        public string FuelSpentAtRates { get; set; }

        public string IdleTime { get; set; }

        public string WorkTime { get; set; }

        public string AdditionalConsumerWorkTime { get; set; }
    }
}
