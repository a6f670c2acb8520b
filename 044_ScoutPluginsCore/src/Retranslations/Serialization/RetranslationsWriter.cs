/*
 * Writes retranslation DTOs, requests and status reports to a SerializationStream in the exact
 * field order RetranslationsReader consumes. Each public Write overload is chosen by the static
 * type of its data argument and wraps a private static body in WriteNullableClass. Nested lists go
 * through WriteCollection or WriteNullableCollection with an element writer. Terminal id entries
 * share one layout across three message types, and status reports nest retranslation statuses
 * inside retranslator statuses.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Retranslations.Serialization
{
    using ISerializationStream = Infrastructure.Serialization.ICustomWriter<RetranslationPreviewDtoCollection>;
    using IRequestSerializationStream = Infrastructure.Serialization.ICustomWriter<RetranslationPreviewDto>;
    using IRetranslationCreationRequestSerializationStream = ICustomWriter<RetranslationCreationRequest>;
    using IRetranslationUpdateRequestSerializationStream = ICustomWriter<RetranslationUpdateRequest>;
    using ITerminalIdSerializationStream = ICustomWriter<TerminalIdsCollection>;
    using IRetranslatorStatusDtosCollectionSerializationStream = ICustomWriter<RetranslatorStatusDtosCollection>;
    using ICustomSerialIdSerializationStream = ICustomWriter<RetranslationCustomSerialIdDtosCollection>;

    public sealed class RetranslationsWriter : ISerializationStream, IRequestSerializationStream, IRetranslationCreationRequestSerializationStream, IRetranslationUpdateRequestSerializationStream, ITerminalIdSerializationStream, IRetranslatorStatusDtosCollectionSerializationStream, ICustomSerialIdSerializationStream
    {
        /// <summary>
        /// With a null stream the null-conditional skips the call, so nothing is written and no
        /// exception is raised; every overload behaves this way.
        /// </summary>
        public void Write(SerializationStream stream, RetranslationPreviewDtoCollection data) => stream?.WriteNullableClass(data, WriteRetranslationPreviewDtoCollection);

        public void Write(SerializationStream stream, RetranslationPreviewDto data) => stream?.WriteNullableClass(data, WriteRetranslationPreviewDto);

        public void Write(SerializationStream stream, RetranslationCreationRequest data) => stream?.WriteNullableClass(data, WriteRetranslationCreationRequest);

        public void Write(SerializationStream stream, RetranslationUpdateRequest data) => stream?.WriteNullableClass(data, WriteRetranslationUpdateRequest);

        public void Write(SerializationStream stream, TerminalIdsCollection data) => stream?.WriteNullableClass(data, WriteTerminalIdsCollection);

        public void Write(SerializationStream stream, RetranslatorStatusDtosCollection data) => stream?.WriteNullableClass(data, WriteRetranslatorStatusDtosCollection);

        public void Write(SerializationStream stream, RetranslationCustomSerialIdDtosCollection data) => stream?.WriteNullableClass(data, WriteRetranslationCustomSerialIdDtosCollection);

        private static void WriteRetranslationPreviewDtoCollection(SerializationStream stream, RetranslationPreviewDtoCollection data)
        {
            // Elements use the same body as a single preview write.
            stream.WriteNullableCollection(data.RetranslationPreviews, WriteRetranslationPreviewDto);
        }

        /// <summary>
        /// Changing the order or adding a field here needs the same change in
        /// ReadRetranslationPreviewDto.
        /// </summary>
        private static void WriteRetranslationPreviewDto(SerializationStream stream, RetranslationPreviewDto data)
        {
            stream.Write(data.DomainId);
            stream.Write(data.IsStarted);
            stream.Write(data.Name);
            stream.Write(data.Description);
            stream.Write(data.ProtocolTypeGuid);
            stream.Write(data.ChannelTypeGuid);
            stream.Write(data.ProtocolConfiguration);
            stream.Write(data.ChannelConfiguration);
            // Properties go through WriteDictionary rather than a nullable helper, matching the
            // reader's ReadDictionary.
            WriteDictionary(stream, data.Properties);
        }

        private static void WriteRetranslationCreationRequest(SerializationStream stream, RetranslationCreationRequest data)
        {
            stream.Write(data.Name);
            stream.Write(data.Description);
            stream.Write(data.ProtocolTypeGuid);
            stream.Write(data.ChannelTypeGuid);
            stream.Write(data.ProtocolConfiguration);
            stream.Write(data.ChannelConfiguration);
            // The stream.Write method group binds to the overload for the element type of
            // AssignedTerminals, and the reader decodes each element with ReadInt32.
            stream.WriteCollection(data.AssignedTerminals, stream.Write);
            stream.WriteNullableCollection(data.RetranslationTerminalIds, WriteRetranslationTerminalIdDto);
        }

        private static void WriteRetranslationUpdateRequest(SerializationStream stream, RetranslationUpdateRequest data)
        {
            // Domain id comes first; the rest repeats the creation request layout.
            stream.Write(data.DomainId);
            stream.Write(data.Name);
            stream.Write(data.Description);
            stream.Write(data.ProtocolTypeGuid);
            stream.Write(data.ChannelTypeGuid);
            stream.Write(data.ProtocolConfiguration);
            stream.Write(data.ChannelConfiguration);
            stream.WriteCollection(data.AssignedTerminals, stream.Write);
            stream.WriteNullableCollection(data.RetranslationTerminalIds, WriteRetranslationTerminalIdDto);
        }

        private static void WriteTerminalIdsCollection(SerializationStream stream, TerminalIdsCollection data)
        {
            // A plain Int32-per-element collection, read back by ReadTerminalIdsCollection.
            stream.WriteCollection(data.Ids, stream.Write);
        }

        private static void WriteRetranslationCustomSerialIdDtosCollection(SerializationStream stream, RetranslationCustomSerialIdDtosCollection data)
        {
            // Uses the same terminal id element writer as the requests.
            stream.WriteNullableCollection(data.RetranslationTerminalIds, WriteRetranslationTerminalIdDto);
        }

        private static void WriteRetranslationTerminalIdDto(SerializationStream stream, RetranslationTerminalIdDto data)
        {
            // Keep in step with ReadRetranslationTerminalIdDto.
            stream.Write(data.TerminalId);
            stream.Write(data.RetranslationTerminalId);
            stream.Write(data.SerialId);
            stream.Write(data.DeviceType);
        }

        private static void WriteRetranslatorStatusDtosCollection(SerializationStream stream, RetranslatorStatusDtosCollection data)
        {
            // The data object is wrapped a second time inside the interface-level
            // WriteNullableClass, and the reader unwraps the same two levels before the
            // collection.
            stream.WriteNullableClass(data, WriteRetranslatorStatusDtos);
        }

        private static void WriteRetranslatorStatusDtos(SerializationStream stream, RetranslatorStatusDtosCollection data)
        {
            stream.WriteNullableCollection(data.Statuses, WriteRetranslatorStatusDto);
        }

        private static void WriteRetranslatorStatusDto(SerializationStream stream, RetranslatorStatusDto data)
        {
            // Order must equal ReadRetranslatorStatusDto, with the name last, after the nested
            // statuses.
            stream.Write(data.RetranslatorId);
            // The reader takes this as a nullable Boolean, so the overload chosen for the
            // IsStarted type must write that form.
            stream.Write(data.IsStarted);
            stream.Write(data.TotalTerminals);
            stream.Write(data.MemoryUsed);
            stream.Write(data.LastUpdateTimestampUtc);
            stream.Write(data.UpTime);
            stream.Write(data.StartedTimestampUtc);
            stream.WriteNullableCollection(data.RetranslationStatuses, WriteRetranslationStatusDto);
            stream.Write(data.RetranslatorName);
        }

        private static void WriteRetranslationStatusDto(SerializationStream stream, RetranslationStatusDto data)
        {
            stream.Write(data.RetranslationId);
            // Only the low byte of the state reaches the stream, so just state values from 0 to
            // 255 survive unchanged.
            stream.Write((byte)data.State);
            stream.Write(data.Description);
            stream.Write(data.IsStarted);
            stream.Write(data.RetranslatedMessagesCount);
            stream.Write(data.EnqueuedMessagesCount);
        }

        private static void WriteDictionary(SerializationStream stream, IReadOnlyDictionary<string, string> data)
        {
            // A null dictionary is sent as length 0, so the reader returns an empty dictionary,
            // and null and empty cannot be told apart afterwards.
            if (data == null)
            {
                stream.WriteLength(0);
            }
            else
            {
                stream.WriteLength(data.Count);
                // Entries follow the dictionary's enumeration order, and the count written up
                // front must equal the pairs that follow.
                foreach (var kvp in data) WriteStringKeyStringValuePair(stream, kvp);
            }
        }

        private static void WriteStringKeyStringValuePair(SerializationStream stream, KeyValuePair<string, string> data)
        {
            // Key before value, the order ReadStringKeyStringValuePair reads them.
            stream.Write(data.Key);
            stream.Write(data.Value);
        }
    }
}
