/*
 * Immutable record of one telemetry action: an action id, a UTC timestamp and a property
 * container, all assigned once in the constructor. The reader and writer treat the container as
 * nullable.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Platform.ClientTelemetry
{
    public sealed class ClientTelemetryDataDto
    {
        public readonly string ActionId;
        public readonly DateTime TimestampUtc;
        public readonly PropertyContainer Properties;

        public ClientTelemetryDataDto(string actionId, DateTime timestampUtc, PropertyContainer properties)
        {
            ActionId = actionId;
            TimestampUtc = timestampUtc;
            Properties = properties;
        }
    }
}
