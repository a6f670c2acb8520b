namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Individual unit report
  /// </summary>
  public class RsIndividualReportUnit
  {
    #region Properties

    /// <summary>
    /// Title
    /// </summary>
    public string UnitTitle { get; set; }

    /// <summary>
    /// Unit id
    /// </summary>
    public int UnitId { get; set; }

    /// <summary>
    /// Sensors
    /// </summary>
    public string Sensors { get; set; }

        /// <summary>
        /// Sensor summaries
        /// </summary>
        public RsIndividualReportUnitSummary[] SensorSummaries { get; set; }

        /// <summary>
        /// Start sensor states
        /// </summary>
        public RsIndividualReportSensorState[] StartSensorStates { get; set; }

    /// <summary>
    /// End sensor states
    /// </summary>
    public RsIndividualReportSensorState[] EndSensorStates { get; set; }

    /// <summary>
    /// Day reports
    /// </summary>
    public RsIndividualReportUnitDay[] DayReports { get; set; }


    /// <summary>
    /// Geofences inverted summaries
    /// </summary>
    public RsIndividualReportGeofenceSummary[] GeofenceSensorSummaries { get; set; }

        /// <summary>
        /// Grouped day reports
        /// </summary>
        public RsIndividualReportUnitGroupedDay[] GroupedDayReports { get; set; }

        /// <summary>
        /// Chart point data
        /// </summary>
        public RsReportChartData[] ChartDatas { get; set; }

        #endregion
    }
}
