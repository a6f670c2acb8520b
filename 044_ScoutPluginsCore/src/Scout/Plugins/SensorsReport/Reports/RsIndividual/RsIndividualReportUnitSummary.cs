using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Unit summary
  /// </summary>
  public class RsIndividualReportUnitSummary
  {
    #region Properties

    /// <summary>
    /// Unit name
    /// </summary>
    public string UnitName { get; set; }

    /// <summary>
    /// Unit #
    /// </summary>
    public string UnitStateNumber { get; set; }

    /// <summary>
    /// Sensor id
    /// </summary>
       public ushort SensorId { get; set; }


    /// <summary>
    /// Sensor Name
    /// </summary>
    public string SensorName { get; set; }

        /// <summary>
        /// Sensor activations count
        /// </summary>
        public string ActivationsCount { get; set; }

        /// <summary>
        /// On duration
        /// </summary>
        public string OnDuration { get; set; }

        /// <summary>
        /// Off duration
        /// </summary>
        public string OffDuration { get; set; }

        #endregion

    }
}
