using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Описание подсенсора в расчетной формуле
    /// </summary>
    public class FormulaSensorItem
    {
        /// <summary>
        /// The linked source sensor; it may be null when a slot has no sensor.
        /// </summary>
        public Sensor Sensor { get; set; }
        /// <summary>
        /// Name used for this sensor in the formula text; it is saved by position.
        /// </summary>
        public string ParameterName { get; set; }
    }
}
