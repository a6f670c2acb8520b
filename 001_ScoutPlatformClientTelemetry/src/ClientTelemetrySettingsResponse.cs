/*
 * Carries the telemetry settings reply: a flag for whether data should be collected, plus a
 * property container. Both are fixed at construction.
 */
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Platform.ClientTelemetry
{
    public sealed class ClientTelemetrySettingsResponse
    {
        public readonly bool CollectData;
        public readonly PropertyContainer Properties;

        public ClientTelemetrySettingsResponse(bool collectData, PropertyContainer properties)
        {
            CollectData = collectData;
            Properties = properties;
        }
    }
}
