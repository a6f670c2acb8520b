namespace Scout.Plugins.Core.Sensors.LogicalSensors.ExternalPower
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    /// <summary>
    /// Discrete sensor for external power. Null values go to the base display text instead of to a
    /// specific resource.
    /// </summary>
    public class ExternalPowerSensor : DiscreteWrapperSensor
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the text description.
        /// </summary>
        /// <value>
        /// The text description.
        /// </value>
        public string TextDescription { get; set; }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Gets the type of the sensor.
        /// </summary>
        public override SensorType SensorType
        {
            get
            {
                return SensorType.ExternalPower;
            }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The display text.
        /// </returns>
        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.ExternalPowerSensor_DisplayText_On;

            if (value == false)
                return Resources.ExternalPowerSensor_DisplayText_Off;

            // Null falls through to the base class text.
            return base.GetDisplayText(value);
        }

        #endregion Public Methods and Operators
    }
}
