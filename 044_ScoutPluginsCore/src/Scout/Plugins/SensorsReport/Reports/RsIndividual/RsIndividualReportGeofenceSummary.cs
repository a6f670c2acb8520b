using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Represents row in inverted summary on geofence level
    /// </summary>
    public class RsIndividualReportGeofenceSummary
    {
        #region Properties

        /// <summary>
        /// Geofence id
        /// </summary>
        public int GeofenceId { get; set; }

        /// <summary>
        /// Geofence name
        /// </summary>
        public string GeofenceName { get; set; }

        /// <summary>
        /// Sensor id
        /// </summary>
        public ushort SensorId { get; set; }

        /// <summary>
        /// Sensor name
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
