namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Sensor state
    /// </summary>
    public class RsIndividualReportSensorState
    {
        #region Properties

        /// <summary>
        /// State date time
        /// </summary>
        public string StateDateTime { get; set; }

        /// <summary>
        /// Name of the sensor
        /// </summary>
        public string SensorName { get; set; }

        /// <summary>
        /// Sensor state
        /// </summary>
        public string SensorState { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Sensor state code to distinguish on and off colors
        /// </summary>
        public int SensorColorState { get; set; }

        /// <summary>
        /// Latitude of interaction location
        /// </summary>
        public string InteractionLocationLatitude { get; set; }

        /// <summary>
        /// Longitude of interaction location
        /// </summary>
        public string InteractionLocationLongitude { get; set; }

        /// <summary>
        /// Speed of unit
        /// </summary>
        public string InteractionSpeed { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// A shallow copy is enough here because every field is a string or an int, so the copy
        /// shares no data the caller could change.
        /// </summary>
        public RsIndividualReportSensorState Clone()
        {
            return MemberwiseClone() as RsIndividualReportSensorState;
        }

        #endregion
    }
}
