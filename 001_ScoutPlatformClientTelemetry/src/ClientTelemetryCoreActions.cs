/*
 * Defines a shared constant string naming the client environment telemetry action.
 */
using Scout.Platform.Library;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Platform.ClientTelemetry
{
    public static class ClientTelemetryCoreActions
    {
        public static readonly string ClientEnvironment = "client_environment";
    }
}
