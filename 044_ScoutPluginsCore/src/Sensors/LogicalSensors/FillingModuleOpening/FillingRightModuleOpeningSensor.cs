/*
 * Right filling-module opening sensor on the discrete wrapper that turns its nullable reading into
 * a localized on, off or no-data text.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class FillingRightModuleOpeningSensor : DiscreteWrapperSensor
    {
        #region Override members

        public override SensorType SensorType
        {
            get
            {
                return SensorType.FillingRightModuleOpening;
            }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.Sensors_FillingModuleOpening_DisplayText_On;

            if (value == false)
                return Resources.Sensors_FillingModuleOpening_DisplayText_Off;

            // Shares all three resource strings with the left-hand sensor; the two differ only in
            // SensorType.
            return Resources.Sensors_FillingModuleOpening_DisplayText_NoData;
        }

        #endregion
    }
}
