/*
 * Deserializes telemetry record collections and settings replies from a DeserializationStream. The
 * public Read methods are explicit ICustomReader implementations, so they are reachable only
 * through the interface. Each one hands a private reader to ReadNullableClass, and reading then
 * descends from the collection to each record, to its property container, and to its key/value
 * pairs. The field order read here must match the order HttpClientTelemetryWriter writes, or every
 * later field is misread. For a record that order is action id, timestamp, then properties; for a
 * settings reply it is the flag, then properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Platform.ClientTelemetry.Serialization
{
    public sealed class HttpClientTelemetryReader :
        ICustomReader<ClientTelemetryDataDtoCollection>, ICustomReader<ClientTelemetrySettingsResponse>
    {
        ClientTelemetryDataDtoCollection ICustomReader<ClientTelemetryDataDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadClientTelemetryDataDtoCollection);
        }

        private static ClientTelemetryDataDtoCollection ReadClientTelemetryDataDtoCollection(DeserializationStream stream)
        {
            return new ClientTelemetryDataDtoCollection(stream.ReadNullableCollection(ReadClientTelemetryDataDto));
        }

        private static ClientTelemetryDataDto ReadClientTelemetryDataDto(DeserializationStream stream)
        {
            string actionId = stream.ReadString();
            DateTime timestampUtc = stream.ReadDateTime();
            PropertyContainer properties = stream.ReadNullableClass(ReadPropertyContainer);
            return new ClientTelemetryDataDto(actionId, timestampUtc, properties);
        }

        ClientTelemetrySettingsResponse ICustomReader<ClientTelemetrySettingsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadClientTelemetrySettingsResponse);
        }

        private static ClientTelemetrySettingsResponse ReadClientTelemetrySettingsResponse(DeserializationStream stream)
        {
            bool collectData = stream.ReadBoolean();
            PropertyContainer properties = stream.ReadNullableClass(ReadPropertyContainer);
            return new ClientTelemetrySettingsResponse(collectData, properties);
        }

        private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
        {
            // A null length produces an empty container rather than null, so this method always
            // returns a PropertyContainer.
            int? containerSize = stream.ReadLength();
            Dictionary<string, string> items;

            if (containerSize != null)
            {
                // A negative length is rejected before any pair is read. For example, a length of
                // -1 throws InvalidDataException.
                if (containerSize.Value < 0)
                {
                    throw new InvalidDataException("Property container length cannot be negative.");
                }

                items = new Dictionary<string, string>();

                for (int i = 0; i < containerSize; i++)
                {
                    KeyValuePair<string, string> item = ReadStringKeyStringValuePair(stream);
                    // Indexer assignment lets a repeated key overwrite the earlier value instead
                    // of throwing, so the last occurrence wins. For example, the pairs (a,1) then
                    // (a,2) leave a single entry a=2, and the container holds fewer entries than
                    // the length read.
                    items[item.Key] = item.Value;
                }
            }
            else
            {
                items = new Dictionary<string, string>(0);
            }

            return new PropertyContainer(items);
        }

        private static KeyValuePair<string, string> ReadStringKeyStringValuePair(DeserializationStream stream)
        {
            string key = stream.ReadString();
            string value = stream.ReadString();
            return new KeyValuePair<string, string>(key, value);
        }
    }
}
