/*
 * Rebuilds retranslation DTOs, requests and status reports from a DeserializationStream, mirroring
 * RetranslationsWriter field by field. Seven ICustomReader interfaces are implemented explicitly,
 * and each passes a private static builder to ReadNullableClass. Nested lists go through
 * ReadNullableCollection or ReadCollection with an element builder. One terminal id layout is
 * shared by creation requests, update requests and the custom serial id collection, and the status
 * report nests retranslation statuses inside retranslator statuses. Builders with several fields
 * read into locals first, which fixes the wire order before the constructor call.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Retranslations.Serialization
{
    using ISerializationStream = Infrastructure.Serialization.ICustomReader<RetranslationPreviewDtoCollection>;
    using IRequestSerializationStream = Infrastructure.Serialization.ICustomReader<RetranslationPreviewDto>;
    using IRetranslationCreationRequestSerializationStream = ICustomReader<RetranslationCreationRequest>;
    using IRetranslationUpdateRequestSerializationStream = ICustomReader<RetranslationUpdateRequest>;
    using ITerminalIdSerializationStream = ICustomReader<TerminalIdsCollection>;
    using IStatusSerializationStream = ICustomReader<RetranslatorStatusDtosCollection>;
    using ICustomSerialIdSerializationStream = ICustomReader<RetranslationCustomSerialIdDtosCollection>;

    public sealed class RetranslationsReader : ISerializationStream, IRequestSerializationStream, IRetranslationCreationRequestSerializationStream, IRetranslationUpdateRequestSerializationStream, ITerminalIdSerializationStream, IStatusSerializationStream, ICustomSerialIdSerializationStream
    {
        /// <summary>
        /// The null-conditional means a null stream yields null instead of throwing; the same holds
        /// for every Read here.
        /// </summary>
        RetranslationPreviewDtoCollection ISerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslationPreviewDtoCollection);

        RetranslationPreviewDto IRequestSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslationPreviewDto);

        RetranslationCreationRequest IRetranslationCreationRequestSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslationCreationRequest);

        RetranslationUpdateRequest IRetranslationUpdateRequestSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslationUpdateRequest);

        TerminalIdsCollection ITerminalIdSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadTerminalIdsCollection);

        RetranslatorStatusDtosCollection IStatusSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslatorStatusDtosCollection);

        RetranslationCustomSerialIdDtosCollection ICustomSerialIdSerializationStream.Read(DeserializationStream stream) => stream?.ReadNullableClass(ReadRetranslationCustomSerialIdDtosCollection);

        private static RetranslationPreviewDtoCollection ReadRetranslationPreviewDtoCollection(DeserializationStream stream)
        {
            // Each element uses the same layout as a single preview read through the interface.
            return new RetranslationPreviewDtoCollection(stream.ReadNullableCollection(ReadRetranslationPreviewDto));
        }

        private static RetranslationPreviewDto ReadRetranslationPreviewDto(DeserializationStream stream)
        {
            // Order must equal WriteRetranslationPreviewDto: domain id, started flag, name,
            // description, protocol and channel type Guids, protocol then channel configuration
            // bytes, and finally the properties.
            var domainId = stream.ReadInt32();
            var isStarted = stream.ReadBoolean();
            var name = stream.ReadString();
            var description = stream.ReadString();
            var protocolTypeGuid = stream.ReadGuid();
            var channelTypeGuid = stream.ReadGuid();
            var protocolConfiguration = stream.ReadByteArray();
            var channelConfiguration = stream.ReadByteArray();
            // Read as WriteDictionary writes them: a bare length with no null marker.
            var properties = ReadDictionary(stream);

            return new RetranslationPreviewDto(domainId, isStarted, name, description, protocolTypeGuid, channelTypeGuid, protocolConfiguration, channelConfiguration, properties);
        }

        private static RetranslationCreationRequest ReadRetranslationCreationRequest(DeserializationStream stream)
        {
            var name = stream.ReadString();
            var description = stream.ReadString();
            var protocolTypeGuid = stream.ReadGuid();
            var channelTypeGuid = stream.ReadGuid();
            var protocolConfiguration = stream.ReadByteArray();
            var channelConfiguration = stream.ReadByteArray();
            // Assigned terminals use ReadCollection while the terminal ids use
            // ReadNullableCollection. The writer pairs WriteCollection and WriteNullableCollection
            // the same way, and each reader call must keep the same kind as its writer call.
            var assignedTerminals = stream.ReadCollection(stream.ReadInt32);
            var retranslationTerminalIds = stream.ReadNullableCollection(ReadRetranslationTerminalIdDto);

            return new RetranslationCreationRequest(name, description, protocolTypeGuid, channelTypeGuid, protocolConfiguration, channelConfiguration, assignedTerminals, retranslationTerminalIds);
        }

        private static RetranslationUpdateRequest ReadRetranslationUpdateRequest(DeserializationStream stream)
        {
            // Same layout as a creation request, with the domain id added in front.
            var domainId = stream.ReadInt32();
            var name = stream.ReadString();
            var description = stream.ReadString();
            var protocolTypeGuid = stream.ReadGuid();
            var channelTypeGuid = stream.ReadGuid();
            var protocolConfiguration = stream.ReadByteArray();
            var channelConfiguration = stream.ReadByteArray();
             var assignedTerminals = stream.ReadCollection(stream.ReadInt32);
            var retranslationTerminalIds = stream.ReadNullableCollection(ReadRetranslationTerminalIdDto);

            return new RetranslationUpdateRequest(domainId, name, description, protocolTypeGuid, channelTypeGuid, protocolConfiguration, channelConfiguration, assignedTerminals, retranslationTerminalIds);
        }

        private static TerminalIdsCollection ReadTerminalIdsCollection(DeserializationStream stream)
        {
            // A bare Int32 collection matching WriteTerminalIdsCollection.
            return new TerminalIdsCollection(stream.ReadCollection(stream.ReadInt32));
        }

        private static RetranslationCustomSerialIdDtosCollection ReadRetranslationCustomSerialIdDtosCollection(DeserializationStream stream)
        {
            // Reuses the terminal id DTO layout from the creation and update requests.
            return new RetranslationCustomSerialIdDtosCollection(stream.ReadNullableCollection(ReadRetranslationTerminalIdDto));
        }

        /// <summary>
        /// Field order must match WriteRetranslationTerminalIdDto: terminal id, id in the
        /// retranslation, serial number, device type.
        /// </summary>
        private static RetranslationTerminalIdDto ReadRetranslationTerminalIdDto(DeserializationStream stream)
        {
            var terminalId = stream.ReadInt32();
            var retranslationTerminalId = stream.ReadString();
            var serialId = stream.ReadString();
            var deviceType = stream.ReadGuid();

            return new RetranslationTerminalIdDto(terminalId, retranslationTerminalId, serialId, deviceType);
        }

        private static RetranslatorStatusDtosCollection ReadRetranslatorStatusDtosCollection(DeserializationStream stream)
        {
            // Three wrappers nest here, as in the writer: the outer ReadNullableClass from the
            // interface, this inner ReadNullableClass, then ReadNullableCollection. A level added
            // or removed must change on both sides.
            return new RetranslatorStatusDtosCollection(stream.ReadNullableClass(ReadRetranslatorStatusDtos));
        }

        private static IReadOnlyList<RetranslatorStatusDto> ReadRetranslatorStatusDtos(DeserializationStream stream)
        {
            return stream.ReadNullableCollection(ReadRetranslatorStatusDto);
        }

        private static RetranslatorStatusDto ReadRetranslatorStatusDto(DeserializationStream stream)
        {
            // Order must equal WriteRetranslatorStatusDto, with the nested retranslation statuses
            // read before the retranslator name at the end.
            var retranslatorId = stream.ReadInt32();
            // The started flag is read as a nullable Boolean, so the writer's IsStarted overload
            // must produce that form.
            var isStarted = stream.ReadNullableBoolean();
            var totalTerminals = stream.ReadUInt32();
            var memoryUsed = stream.ReadUInt64();
            var lastUpdateTimestamp = stream.ReadDateTime();
            var upTime = stream.ReadTimeSpan();
            var startedTimestamp = stream.ReadDateTime();
            var retranslationStatuses = stream.ReadNullableCollection(ReadRetranslationStatusDto);
            var retranslatorName = stream.ReadString();

            return new RetranslatorStatusDto(retranslatorId, isStarted, totalTerminals, memoryUsed, lastUpdateTimestamp, upTime, startedTimestamp, retranslationStatuses, retranslatorName);
        }

        private static RetranslationStatusDto ReadRetranslationStatusDto(DeserializationStream stream)
        {
            var retranslationId = stream.ReadInt32();
            // State travels as one byte and is cast without a range check, so an unknown byte
            // becomes an undefined RetranslationState value rather than an error.
            var state = (RetranslationState)stream.ReadByte();
            var description = stream.ReadString();
            var isStarted = stream.ReadBoolean();
            var retranslatedMessagesCount = stream.ReadUInt64();
            var enqueuedMessagesCount = stream.ReadUInt64();

            return new RetranslationStatusDto(retranslationId, state, description, isStarted, retranslatedMessagesCount, enqueuedMessagesCount);
        }

        /// <summary>
        /// If ReadLength yields no value, the result is an empty dictionary. Entries with a null
        /// key are dropped, and a repeated key keeps its last value. For example, length 3 with
        /// pairs (a,1), (null,x), (a,2) yields one entry, a=2. The writer sends length 0 for a null
        /// dictionary, and this method always returns a non-null dictionary.
        /// </summary>
        private static IReadOnlyDictionary<string, string> ReadDictionary(DeserializationStream stream)
        {
            int? length = stream.ReadLength();

            // Capacity is the read length; a negative length would throw
            // ArgumentOutOfRangeException from the Dictionary constructor.
            var dict = length.HasValue
                ? new Dictionary<string, string>(length.Value)
                : new Dictionary<string, string>(0);

            if (length.HasValue)
                for (var i = 0; i < length.Value; i++)
                {
                    var item = ReadStringKeyStringValuePair(stream);
                    // A null key would make the indexer throw, so those pairs are skipped, but
                    // their value has still been consumed and the next pair starts at the right
                    // place.
                    if (item.Key != null)
                        dict[item.Key] = item.Value;
                }

            return dict;
        }

        private static KeyValuePair<string, string> ReadStringKeyStringValuePair(DeserializationStream stream)
        {
            // C# evaluates arguments left to right, so the key is read before the value, which is
            // the order the writer emits them.
            return new KeyValuePair<string, string>(stream.ReadString(), stream.ReadString());
        }
    }
}
