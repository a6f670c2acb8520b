namespace Scout.Explorer.Modules.Units.Sensors.Logical.Dvr
{
    using Scout.Plugins.Core.Sensors.LogicalSensors.Dvr;

    /// <summary>
    /// Class representing the sensor type of DVR.
    /// </summary>
    public class DvrModuleSensorTypeViewModel
    {
        #region " Constructors "

        /// <summary>
        /// Initializes a new instance of the <see cref="DvrModuleSensorTypeViewModel" /> class.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        public DvrModuleSensorTypeViewModel(DvrModuleStateSensor.DvrSensorType sensorType)
        {
            this.SensorType = sensorType;
            // The display name is the enum member's identifier from ToString, so renaming a
            // DvrSensorType member changes the text operators see. A value with no named member,
            // such as a cast integer, shows as its number. Setting SensorType later does not
            // refresh this name.
            this.SensorName = sensorType.ToString();
        }

        #endregion

        #region " Properties "

        /// <summary>
        /// Gets or sets the type of the sensor.
        /// </summary>
        /// <value>
        /// The type of the sensor.
        /// </value>
        public DvrModuleStateSensor.DvrSensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets the name of the sensor.
        /// </summary>
        /// <value>The name of the sensor.</value>
        public string SensorName { get; set; }

        #endregion
    }
}
