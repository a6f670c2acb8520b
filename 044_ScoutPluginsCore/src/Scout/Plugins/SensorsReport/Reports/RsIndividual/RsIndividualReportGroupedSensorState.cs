namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Sensor state
    /// </summary>
    public class RsIndividualReportGroupedSensorState
    {
        #region Properties

        /// <summary>
        /// Begin time
        /// </summary>
        public string BeginTime { get; set; }

        /// <summary>
        /// End time
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// On duration
        /// </summary>
        public string OnDuration { get; set; }

        /// <summary>
        /// Off duration
        /// </summary>
        public string OffDuration { get; set; }

        /// <summary>
        /// Name of the sensor
        /// </summary>
        public string SensorName { get; set; }

        /// <summary>
        /// Activations count
        /// </summary>
        public string ActivationsCount { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Latitude of interaction location
        /// </summary>
        public string InteractionLocationLatitude { get; set; }

        /// <summary>
        /// Longitude of interaction location
        /// </summary>
        public string InteractionLocationLongitude { get; set; }

        /// <summary>
        /// Sensor state
        /// </summary>
        public string InteractionSensorState { get; set; }

        #endregion
    }
}
