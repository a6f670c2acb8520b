/*
 * Wraps a read-only group of telemetry records so they can be serialized as one unit. The items
 * reference is stored as given and is not copied.
 */
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Platform.ClientTelemetry
{
    public sealed class ClientTelemetryDataDtoCollection
    {
        public readonly IReadOnlyCollection<ClientTelemetryDataDto> Items;

        public ClientTelemetryDataDtoCollection(IReadOnlyCollection<ClientTelemetryDataDto> items)
        {
            Items = items;
        }
    }
}
