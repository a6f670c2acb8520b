/*
 * Converts an SpfErrorLevel into the monitoring status used for a parameter, mapping Warning and
 * Error to the same-named status.
 */
using Scout.Platform.Foundation.Components.Monitoring;

namespace Scout.Platform.Foundation.Components
{
    public static class SpfErrorLevelExtensions
    {
        public static SpfMonitoringParameterStatus GetSpfMonitoringParameterStatus(this SpfErrorLevel errorLevel)
        {
            switch (errorLevel)
            {
                case SpfErrorLevel.Warning:
                    return SpfMonitoringParameterStatus.Warning;
                case SpfErrorLevel.Error:
                    return SpfMonitoringParameterStatus.Error;
                // Every other level, including any value outside the named members, becomes
                // Neutral.
                default:
                    return SpfMonitoringParameterStatus.Neutral;
            }
        }
    }
}
