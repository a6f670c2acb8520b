namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Unit day(Grouped Sensors)
    /// </summary>
    public class RsIndividualReportUnitGroupedDay
    {
        #region Properties

        /// <summary>
        /// Is this the weekend (Saturday or Sunday)
        /// </summary>
        public bool IsWeekEnd { get; set; }

        /// <summary>
        /// Day date
        /// </summary>
        public string Day { get; set; }

        /// <summary>
        /// Day Date
        /// </summary>
        public string InteractionDate { get; set; }

        /// <summary>
        /// Day Grouped Sensors
        /// </summary>
        public RsIndividualReportGroupedSensorState[] DayGroupedSensorStates { get; set; }

        #endregion
    }
}
