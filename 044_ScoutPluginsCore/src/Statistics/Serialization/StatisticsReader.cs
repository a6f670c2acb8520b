/*
 * Deserializes the statistics protocol from a DeserializationStream: requests, responses, chunk
 * requests and responses, cancellations, definitions, chunk arrays and aggregated responses. Each
 * explicit interface Read hands off to a private reader through a nullable wrapper. The three
 * request types use a versioned wrapper whose version byte is switched on, and only version 1 is
 * accepted. Each private reader must consume fields in exactly the order they were written,
 * because a single misplaced read shifts every later field. Type-specific statistics and settings
 * payloads arrive as byte arrays. They are decoded by the serializer registered for their type id
 * in StatisticsSerializationController, or kept as raw bytes when no serializer is registered.
 */
using System;
using System.Runtime.Serialization;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjects;

namespace Scout.Plugins.Core.Statistics.Serialization
{
    public class StatisticsReader :
        ICustomReader<StatisticsRequest>,
        ICustomReader<StatisticsResponse>,
        ICustomReader<StatisticsChunkRequest>,
        ICustomReader<StatisticsChunkResponse>,
        ICustomReader<StatisticsCancellationRequest>,
        ICustomReader<DomainObjectDefinition>,
        ICustomReader<StatisticsDefinition>,
        ICustomReader<StatisticsChunk[]>,
        ICustomReader<AggregatedStatisticsResponse>
    {
        #region ICustomReader<StatisticsRequest> Members

        /// <summary>
        /// Requests carry a version byte, and the wrapper passes it to ReadStatisticsRequest. The
        /// response readers below have no such byte.
        /// </summary>
        StatisticsRequest ICustomReader<StatisticsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStatisticsRequest);
        }

        #endregion

        #region ICustomReader<StatisticsResponse> Members

        StatisticsResponse ICustomReader<StatisticsResponse>.Read(DeserializationStream stream)
        {
            // No version byte is read here, so this reader accepts only one fixed response layout.
            return stream.ReadNullableClass(ReadStatisticsResponse);
        }

        #endregion

        #region ICustomReader<StatisticsChunkRequest> Members

        StatisticsChunkRequest ICustomReader<StatisticsChunkRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStatisticsChunkRequest);
        }

        #endregion

        #region ICustomReader<StatisticsChunkResponse> Members

        StatisticsChunkResponse ICustomReader<StatisticsChunkResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatisticsChunkResponse);
        }

        #endregion

        #region ICustomReader<StatisticsCancellationRequest> Members

        StatisticsCancellationRequest ICustomReader<StatisticsCancellationRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStatisticsCancellationRequest);
        }

        #endregion

        #region ICustomReader<DomainObjectDefinition> Members

        DomainObjectDefinition ICustomReader<DomainObjectDefinition>.Read(DeserializationStream stream)
        {
            // This is read directly, not through a nullable wrapper, so no null marker is consumed
            // before the id.
            return ReadDomainObjectDefinition(stream);
        }

        #endregion

        #region ICustomReader<StatisticsDefinition> Members

        StatisticsDefinition ICustomReader<StatisticsDefinition>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatisticsDefinition);
        }

        #endregion

        #region ICustomReader<StatisticsChunk[]> and ICustomReader<AggregatedStatisticsResponse> Members

        StatisticsChunk[] ICustomReader<StatisticsChunk[]>.Read(DeserializationStream stream)
        {
            // Each element goes through ReadStatisticsChunk, which is the same per-chunk layout
            // used inside a chunk response.
            return stream.ReadNullableArray(ReadStatisticsChunk);
        }

        AggregatedStatisticsResponse ICustomReader<AggregatedStatisticsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAggregatedStatisticsResponse);
        }

        /// <summary>
        /// Same order as StatisticsWriter: status, chunk error, both texts, then the statistics.
        /// </summary>
        private AggregatedStatisticsResponse ReadAggregatedStatisticsResponse(DeserializationStream stream)
        {
            // The byte is cast straight to the enum, so a byte with no named member gives an
            // undefined enum value rather than an exception.
            var status = (StatisticsChunkResponseStatus)stream.ReadByte();
            var chunkErrorCode = stream.ReadNullable(ReadStatisticsErrorCode);
            var chunkErrorText = stream.ReadString();
            var aggregationErrorText = stream.ReadString();
            // Each element stores its type id first, because the statistic payload after it can
            // only be decoded once that id has selected the registered serializer.
            var aggregatedStatistic = stream.ReadNullableArray(s =>
            {
                var statisticTypeId = s.ReadGuid();
                return new AggregatedStatistic
                {
                    StatisticTypeId = statisticTypeId,
                    Statistic = s.ReadNullableClass(() => ReadStatistics(s, statisticTypeId))
                };
            });

            // Every field is already read into a local before construction, so the order of the
            // initializer does not affect the read order.
            return new AggregatedStatisticsResponse
            {
                Status = status,
                ChunkErrorCode = chunkErrorCode,
                ChunkErrorText = chunkErrorText,
                AggregationErrorText = aggregationErrorText,
                AggregatedStatistic = aggregatedStatistic
            };
        }

        #endregion

        #region ICustomReader<StatisticsRequest> Members

        /// <summary>
        /// Switches on the version byte from the wrapper. Only 1 is known; any other value, for
        /// example 2, throws SerializationException rather than being misread as the V1 layout.
        /// </summary>
        private StatisticsRequest ReadStatisticsRequest(DeserializationStream stream, byte version)
        {
            switch(version)
            {
                #region StatisticsRequestFormatVersion.V1 : 1

                case 1:
                    {
                        return ReadStatisticsRequestV1(stream);
                    }

                #endregion

                default:
                    {
                        throw new SerializationException("Неподдерживаемая версия запроса.");
                    }
            }
        }

        private StatisticsRequest ReadStatisticsRequestV1(DeserializationStream stream)
        {
            // StatisticsRequestFormatStructureV1

            // Read version 1
            var period = stream.ReadDateTimeRange();

            // The read order is period, priority, timezone id, object identity, licensing
            // identity, then definitions. This differs from the initializer order below, and it is
            // the stream order that must be kept.
            var priority = (StatisticsPriority)stream.ReadByte();
            var customTimezoneOlsonId = stream.ReadString();
            var domainObjectIdentity = ReadDomainObjectIdentity(stream);
            // The licensing identity is optional and becomes a nullable DomainObjectIdentity. The
            // main object identity above is read unconditionally, with no null marker.
            var statisticsLicensingObject = stream.ReadNullable(ReadDomainObjectIdentity);

            // Each definition is read with ReadStatisticsDefinition directly, so array elements
            // carry no per-element null marker, unlike build info definitions.
            var statistics = stream.ReadNullableArray(ReadStatisticsDefinition);

            return new StatisticsRequest
            {
                Period = period,
                Priority = priority,
                StatisticsObject = domainObjectIdentity,
                StatisticsLicensingObject = statisticsLicensingObject,
                Statistics = statistics,
                CustomTimezoneOlsonId = customTimezoneOlsonId
            };
        }

        #endregion

        #region ICustomReader<StatisticsResponse> Members

        private StatisticsResponse ReadStatisticsResponse(DeserializationStream stream)
        {
            // The session id is optional, so a response without one gets a null SessionId.
            var sessionId = stream.ReadNullable(stream.ReadGuid);
            var status = (StatisticsResponseStatus)stream.ReadByte();
            // The error code is nullable, and the error text after it is read whether or not a
            // code was present.
            var errorCode = stream.ReadNullable(ReadStatisticsErrorCode);
            var errorText = stream.ReadString();

            var statistics = stream.ReadNullableArray(ReadStatisticsBuildInfo);

            return new StatisticsResponse
            {
                SessionId = sessionId,
                Status = status,
                ErrorCode = errorCode,
                ErrorText = errorText,
                Statistics = statistics
            };
        }

        private static StatisticsErrorCode ReadStatisticsErrorCode(DeserializationStream stream)
        {
            return (StatisticsErrorCode)stream.ReadByte();
        }

        #endregion

        #region ICustomReader<StatisticsChunkRequest> Members

        /// <summary>
        /// Uses the same version dispatch as the request reader. Unknown versions throw a
        /// SerializationException with no message.
        /// </summary>
        private static StatisticsChunkRequest ReadStatisticsChunkRequest(DeserializationStream stream, byte version)
        {
            switch(version)
            {
                #region StatisticsChunkRequestFormatVersion.V1 : 1

                case 1:
                    {
                        return ReadStatisticsChunkRequestV1(stream);
                    }

                #endregion

                default:
                    {
                        throw new SerializationException();
                    }
            }
        }

        private static StatisticsChunkRequest ReadStatisticsChunkRequestV1(DeserializationStream stream)
        {
            // StatisticsChunkRequestFormatStructureV1

            // Read version 1
            var sessionId = stream.ReadGuid();

            // The V1 layout carries nothing but the session id.
            return new StatisticsChunkRequest(sessionId);
        }

        #endregion

        #region ICustomReader<StatisticsChunkResponse> Members

        private StatisticsChunkResponse ReadStatisticsChunkResponse(DeserializationStream stream)
        {
            var status = (StatisticsChunkResponseStatus)stream.ReadByte();
            var errorCode = stream.ReadNullable(ReadStatisticsErrorCode);
            var errorText = stream.ReadString();
            // The chunk is optional. When it is absent, StatisticsChunk stays null while status
            // and error fields are still filled.
            var statisticsChunk = stream.ReadNullableClass(ReadStatisticsChunk);

            return new StatisticsChunkResponse
            {                
                Status = status,
                StatisticsChunk = statisticsChunk,
                ErrorCode = errorCode,
                ErrorText = errorText
            };
        }

        #endregion

        #region ICustomReader<StatisticsCancellationRequest> Members

        /// <summary>
        /// Versioned like the chunk request, and only version 1 is decoded.
        /// </summary>
        private static StatisticsCancellationRequest ReadStatisticsCancellationRequest(
            DeserializationStream stream, byte version)
        {
            switch(version)
            {
                #region StatisticsCancellationRequestFormatVersion.V1 : 1

                case 1:
                    {
                        return ReadStatisticsCancellationRequestV1(stream);
                    }

                #endregion

                default:
                    {
                        throw new SerializationException();
                    }
            }
        }

        private static StatisticsCancellationRequest ReadStatisticsCancellationRequestV1(
            DeserializationStream stream)
        {
            // StatisticsCancellationRequestFormatStructureV1

            // Read version 1
            var sessionId = stream.ReadGuid();

            return new StatisticsCancellationRequest(sessionId);
        }

        #endregion

        #region private member methods

        /// <summary>
        /// The layout is chunk number, final-chunk flag, covered period, then an optional array of
        /// per-statistic results.
        /// </summary>
        private StatisticsChunk ReadStatisticsChunk(DeserializationStream stream)
        {
            // StatisticsChunkFormatStructureV1

            // Read version 1:
            var chunkNumber = stream.ReadInt32();
            var isFinalChunk = stream.ReadBoolean();
            var period = stream.ReadDateTimeRange();

            var statistics = stream.ReadNullableArray(ReadStatisticsResult);

            return new StatisticsChunk
            {
                ChunkNumber = chunkNumber,
                IsFinalChunk = isFinalChunk,
                Period = period,
                Statistics = statistics
            };
        }

        private StatisticsResult ReadStatisticsResult(DeserializationStream stream)
        {
            // The result layout places the type id after the error fields but before the payload,
            // since ReadStatistics needs the id to choose a deserializer.
            var statisticsId = stream.ReadGuid();
            var errorCode = stream.ReadNullable(ReadStatisticsChunkErrorCode);
            var errorText = stream.ReadString();
            var statisticsTypeId = stream.ReadGuid();

            // The lambda captures the type id read just above, and ReadStatistics runs only when
            // the nullable wrapper yields a value.
            var statistics =
                stream.ReadNullableClass(() => { return ReadStatistics(stream, statisticsTypeId); });

            return new StatisticsResult
            {
                StatisticsId = statisticsId,
                StatisticsTypeId = statisticsTypeId,
                Statistics = statistics,
                ErrorCode = errorCode,
                ErrorText = errorText
            };
        }

        private static StatisticsChunkErrorCode ReadStatisticsChunkErrorCode(DeserializationStream stream)
        {
            return (StatisticsChunkErrorCode)stream.ReadByte();
        }

        /// <summary>
        /// An identity is a Guid followed by an Int32 version, read without a null marker. Optional
        /// identities are wrapped in ReadNullable by the caller, as the licensing object is.
        /// </summary>
        private static DomainObjectIdentity ReadDomainObjectIdentity(DeserializationStream stream)
        {
            // DomainObjectDefinitionStructureV1
            var id = stream.ReadGuid();
            var version = stream.ReadInt32();

            return new DomainObjectIdentity(id, version);
        }

        private StatisticsBuildInfo ReadStatisticsBuildInfo(DeserializationStream stream)
        {
            var statisticsId = stream.ReadGuid();
            // The definition may be null, which gives build info holding only the statistics id.
            var definition = stream.ReadNullableClass(ReadStatisticsDefinition);

            return new StatisticsBuildInfo(statisticsId, definition);
        }

        /// <summary>
        /// Shared by request definitions and build info. The settings payload after the type id is
        /// optional and is decoded per type.
        /// </summary>
        private StatisticsDefinition ReadStatisticsDefinition(DeserializationStream stream)
        {
            // StatisticsDefinitionFormatStructureV1

            var statisticsTypeId = stream.ReadGuid();

            var settings = stream.ReadNullableClass(() =>
            { 
                return ReadStatisticsSettings(stream, statisticsTypeId);
            });

            return new StatisticsDefinition(statisticsTypeId, settings);
        }

        /// <summary>
        /// The payload is always read as a byte array first, so the stream moves past it in every
        /// branch that returns. An unregistered type keeps the bytes in RawStatisticsSettings,
        /// while a registered serializer with no settings reader throws.
        /// </summary>
        public IStatisticsSettings ReadStatisticsSettings(DeserializationStream stream, Guid statisticsTypeId)
        {
            var data = stream.ReadByteArray();

            // GetSerializer returns null for an unknown id, which selects the raw fallback instead
            // of failing.
            var serializer = StatisticsSerializationController.Instance.GetSerializer(statisticsTypeId);
            if(serializer == null)
            {
                return new RawStatisticsSettings
                {
                    Data = data
                };
            }

            var reader = serializer.GetStatisticsSettingsReader();

            if(reader == null)
            {
                var message = string.Format(
                    "Десериализатор настроек статистики типа {0} не зарегистрирован.", statisticsTypeId);
                throw new SerializationException(message);
            }

            // Only the payload bytes go to CustomSerializer, not the outer stream, so the
            // type-specific reader works on that buffer alone.
            var settings = CustomSerializer.Instance.Deserialize(reader, data);
            return settings;
        }

        /// <summary>
        /// Follows the same pattern as ReadStatisticsSettings, except that a null byte array throws
        /// instead of producing a raw holder.
        /// </summary>
        public IStatistics ReadStatistics(DeserializationStream stream, Guid statisticsTypeId)
        {
            var data = stream.ReadByteArray();

            if(data == null)
            {
                var message = string.Format(
                    "Статистика типа {0} не зарегистрирована.", statisticsTypeId);
                throw new SerializationException(message);
            }

            var serializer = StatisticsSerializationController.Instance.GetSerializer(statisticsTypeId);
            if(serializer == null)
            {
                // Unknown types keep their bytes in RawStatistics, so a message containing
                // unregistered statistics still deserializes completely.
                return new RawStatistics
                {
                    Data = data
                };
            }

            var reader = serializer.GetStatisticsReader();

            // A type that has a registered serializer but no statistics reader is treated as an
            // error, and the message names the type id.
            if(reader == null)
            {
                var message = string.Format(
                    "Десериализатор статистики типа {0} не зарегистрирован.", statisticsTypeId);
                throw new SerializationException(message);
            }

            var statistics = CustomSerializer.Instance.Deserialize(reader, data);
            return statistics;
        }

        /// <summary>
        /// Only the id is read. Unlike DomainObjectIdentity, a definition carries no version.
        /// </summary>
        private static DomainObjectDefinition ReadDomainObjectDefinition(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            return new DomainObjectDefinition(id);
        }

        #endregion
    }
}
