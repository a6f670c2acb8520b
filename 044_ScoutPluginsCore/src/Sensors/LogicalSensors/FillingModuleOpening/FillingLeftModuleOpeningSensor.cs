/*
 * Left filling-module opening sensor on the discrete wrapper that maps true, false and null to
 * localized on, off and no-data texts.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class FillingLeftModuleOpeningSensor : DiscreteWrapperSensor
    {
        #region Override members

        public override SensorType SensorType
        {
            get
            {
                return SensorType.FillingLeftModuleOpening;
            }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.Sensors_FillingModuleOpening_DisplayText_On;

            if (value == false)
                return Resources.Sensors_FillingModuleOpening_DisplayText_Off;

            // The texts are the same resource strings the right-hand sensor uses, so only
            // SensorType tells the two apart.
            return Resources.Sensors_FillingModuleOpening_DisplayText_NoData;
        }

        #endregion
    }
}
