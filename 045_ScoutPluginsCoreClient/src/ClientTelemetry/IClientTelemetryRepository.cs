/*
 * A repository contract that reports a collection of client telemetry data and returns nothing.
 */
using Scout.Infrastructure.Repositories;
using Scout.Platform.ClientTelemetry;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
    public interface IClientTelemetryRepository : IRepository
    {
        void ReportActivity(ClientTelemetryDataDtoCollection data);
    }
}
