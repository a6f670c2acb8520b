/*
 * Serializes telemetry record collections and settings replies in the order
 * HttpClientTelemetryReader consumes. For each record that is action id, timestamp, then
 * properties; for settings it is the collect flag, then properties. The public Write methods guard
 * the top-level object with WriteNullableClass and delegate to private helpers, which share
 * WritePropertyContainer for the property data.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Platform.ClientTelemetry.Serialization
{
    public sealed class HttpClientTelemetryWriter:
        ICustomWriter<ClientTelemetryDataDtoCollection>, ICustomWriter<ClientTelemetrySettingsResponse>
    {
        public void Write(SerializationStream stream, ClientTelemetryDataDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteUserActivityDataDtoCollection);
        }

        private static void WriteUserActivityDataDtoCollection(SerializationStream stream, ClientTelemetryDataDtoCollection data)
        {
            stream.WriteNullableCollection(data.Items, WriteUserActivityDataDto);
        }

        private static void WriteUserActivityDataDto(SerializationStream stream, ClientTelemetryDataDto data)
        {
            stream.Write(data.ActionId);
            stream.Write(data.TimestampUtc);
            stream.WriteNullableClass(data.Properties, WritePropertyContainer);
        }

        public void Write(SerializationStream stream, ClientTelemetrySettingsResponse data)
        {
            stream.WriteNullableClass(data, WriteUserActivitySettingsResponse);
        }

        private static void WriteUserActivitySettingsResponse(SerializationStream stream, ClientTelemetrySettingsResponse data)
        {
            stream.Write(data.CollectData);
            stream.WriteNullableClass(data.Properties, WritePropertyContainer);
        }

        private static void WriteStringKeyStringValuePair(SerializationStream stream, KeyValuePair<string, string> data)
        {
            stream.Write(data.Key);
            stream.Write(data.Value);
        }

        private static void WritePropertyContainer(SerializationStream stream, PropertyContainer data)
        {
            // A null container is emitted as a zero length with no pairs, the same bytes as an
            // empty container.
            if (ReferenceEquals(data, null))
            {
                stream.WriteLength(0);
                return;
            }

            // The count is written before the pairs so the reader knows how many key/value pairs
            // to consume. Each pair is then written as key followed by value.
            stream.WriteLength(data.Count);

            foreach (KeyValuePair<string, string> item in data)
            {
                WriteStringKeyStringValuePair(stream, item);
            }
        }
    }
}
