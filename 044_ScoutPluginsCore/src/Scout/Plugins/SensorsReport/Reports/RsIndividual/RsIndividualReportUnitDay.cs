namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Unit day
  /// </summary>
  public class RsIndividualReportUnitDay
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
    /// Day Sensors
    /// </summary>
    public RsIndividualReportSensorState[] DaySensorStates { get; set; }

    #endregion
  }
}
