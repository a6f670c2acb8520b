/*
 * Immutable pair of the collection flag and extra properties; a null property set becomes an empty
 * container, so readers never get null.
 */
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
    public sealed class ClientTelemetrySettings
    {
        public readonly bool CollectData;
        public readonly PropertyContainer Properties;

        public ClientTelemetrySettings(bool collectData, PropertyContainer properties)
        {
            CollectData = collectData;
            Properties = properties ?? new PropertyContainer();
        }
    }
}
