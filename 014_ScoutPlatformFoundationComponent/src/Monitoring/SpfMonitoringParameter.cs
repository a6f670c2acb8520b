/*
 * Holds one named monitoring value and its status in readonly fields; the monitoring data builder
 * creates these from plain text or from component statuses and gathers them into built monitoring
 * data.
 */
namespace Scout.Platform.Foundation.Components.Monitoring
{
    using Scout.Platform.Foundation.Components.Diagnostics;

    /// <summary>
    /// Параметр мониторинга.
    /// </summary>
    public class SpfMonitoringParameter
    {
        public readonly string Name;

        public readonly string Value;

        /// <summary>
        /// Neutral unless given; the builder sets Ok, Warning or Error when deriving a parameter
        /// from a component status.
        /// </summary>
        public readonly SpfMonitoringParameterStatus Status;

        /// <summary>
        /// Параметр мониторинга для вывода на экран пользователю.
        /// </summary>
        public SpfMonitoringParameter(string name, string value, SpfMonitoringParameterStatus status = SpfMonitoringParameterStatus.Neutral)
        {
            Name = name;
            Value = value;
            Status = status;
        }
    }
}
