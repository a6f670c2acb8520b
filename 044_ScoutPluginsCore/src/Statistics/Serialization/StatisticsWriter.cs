using System;
using System.Runtime.Serialization;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjects;

namespace Scout.Plugins.Core.Statistics.Serialization
{
    /// <summary>
    /// Writes the formats StatisticsReader reads; every field goes in the order the reader takes it.
    /// </summary>
    public class StatisticsWriter :
        ICustomWriter<StatisticsRequest>,
        ICustomWriter<StatisticsResponse>,
        ICustomWriter<StatisticsChunkRequest>,
        ICustomWriter<StatisticsChunkResponse>,
        ICustomWriter<StatisticsCancellationRequest>,
        ICustomWriter<DomainObjectDefinition>,
        ICustomWriter<StatisticsDefinition>,
        ICustomWriter<StatisticsChunk[]>,
        ICustomWriter<AggregatedStatisticsResponse>
    {
        #region ICustomWriter Members

        public void Write(SerializationStream stream, StatisticsRequest data)
        {
            stream.WriteNullableClassWithVersion(data, 1, WriteStatisticsRequestV1);
        }

        public void Write(SerializationStream stream, StatisticsResponse data)
        {
            stream.WriteNullableClass(data, WriteStatisticsResponse);
        }

        public void Write(SerializationStream stream, StatisticsChunkRequest data)
        {
            stream.WriteNullableClassWithVersion(data, 1, (s, request) => s.Write(request.SessionId));
        }

        public void Write(SerializationStream stream, StatisticsChunkResponse data)
        {
            stream.WriteNullableClass(data, WriteStatisticsChunkResponse);
        }

        public void Write(SerializationStream stream, StatisticsCancellationRequest data)
        {
            stream.WriteNullableClassWithVersion(data, 1, (s, request) => s.Write(request.SessionId));
        }

        public void Write(SerializationStream stream, DomainObjectDefinition data)
        {
            stream.Write(data.ObjectTypeId);
        }

        public void Write(SerializationStream stream, StatisticsDefinition data)
        {
            stream.WriteNullableClass(data, WriteStatisticsDefinition);
        }

        public void Write(SerializationStream stream, StatisticsChunk[] data)
        {
            stream.WriteNullableArray(data, WriteStatisticsChunk);
        }

        public void Write(SerializationStream stream, AggregatedStatisticsResponse data)
        {
            stream.WriteNullableClass(data, WriteAggregatedStatisticsResponse);
        }

        #endregion

        #region private member methods

        private void WriteAggregatedStatisticsResponse(SerializationStream stream, AggregatedStatisticsResponse response)
        {
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ChunkErrorCode, (s, code) => s.Write((byte)code));
            stream.Write(response.ChunkErrorText);
            stream.Write(response.AggregationErrorText);
            stream.WriteNullableArray(response.AggregatedStatistic, (s, aggregated) =>
            {
                // The type id goes first: it picks the serializer of the statistics after it.
                s.Write(aggregated.StatisticTypeId);
                s.WriteNullableClass(aggregated.Statistic, (s2, statistics) => WriteStatistics(s2, statistics, aggregated.StatisticTypeId));
            });
        }

        private void WriteStatisticsRequestV1(SerializationStream stream, StatisticsRequest request)
        {
            stream.Write(request.Period);
            stream.Write((byte)request.Priority);
            stream.Write(request.CustomTimezoneOlsonId);
            WriteDomainObjectIdentity(stream, request.StatisticsObject);
            stream.WriteNullable(request.StatisticsLicensingObject, WriteDomainObjectIdentity);
            stream.WriteNullableArray(request.Statistics, WriteStatisticsDefinition);
        }

        private void WriteStatisticsResponse(SerializationStream stream, StatisticsResponse response)
        {
            stream.WriteNullable(response.SessionId, stream.Write);
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ErrorCode, (s, code) => s.Write((byte)code));
            stream.Write(response.ErrorText);
            stream.WriteNullableArray(response.Statistics, WriteStatisticsBuildInfo);
        }

        private void WriteStatisticsChunkResponse(SerializationStream stream, StatisticsChunkResponse response)
        {
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ErrorCode, (s, code) => s.Write((byte)code));
            stream.Write(response.ErrorText);
            stream.WriteNullableClass(response.StatisticsChunk, WriteStatisticsChunk);
        }

        private void WriteStatisticsChunk(SerializationStream stream, StatisticsChunk chunk)
        {
            stream.Write(chunk.ChunkNumber);
            stream.Write(chunk.IsFinalChunk);
            stream.Write(chunk.Period);
            stream.WriteNullableArray(chunk.Statistics, WriteStatisticsResult);
        }

        private void WriteStatisticsResult(SerializationStream stream, StatisticsResult result)
        {
            stream.Write(result.StatisticsId);
            stream.WriteNullable(result.ErrorCode, (s, code) => s.Write((byte)code));
            stream.Write(result.ErrorText);
            stream.Write(result.StatisticsTypeId);
            stream.WriteNullableClass(result.Statistics, (s, statistics) => WriteStatistics(s, statistics, result.StatisticsTypeId));
        }

        private static void WriteDomainObjectIdentity(SerializationStream stream, DomainObjectIdentity identity)
        {
            stream.Write(identity.ObjectTypeId);
            stream.Write(identity.ObjectId);
        }

        private void WriteStatisticsBuildInfo(SerializationStream stream, StatisticsBuildInfo buildInfo)
        {
            stream.Write(buildInfo.StatisticsId);
            stream.WriteNullableClass(buildInfo.StatisticsDefinition, WriteStatisticsDefinition);
        }

        private void WriteStatisticsDefinition(SerializationStream stream, StatisticsDefinition definition)
        {
            stream.Write(definition.StatisticsTypeId);
            stream.WriteNullableClass(definition.StatisticsSettings,
                (s, settings) => WriteStatisticsSettings(s, settings, definition.StatisticsTypeId));
        }

        public void WriteStatisticsSettings(SerializationStream stream, IStatisticsSettings settings, Guid statisticsTypeId)
        {
            var raw = settings as RawStatisticsSettings;
            WritePluginData(stream, settings, raw != null, raw?.Data, statisticsTypeId, serializer => serializer.GetStatisticsSettingsWriter());
        }

        public void WriteStatistics(SerializationStream stream, IStatistics statistics, Guid statisticsTypeId)
        {
            var raw = statistics as RawStatistics;
            WritePluginData(stream, statistics, raw != null, raw?.Data, statisticsTypeId, serializer => serializer.GetStatisticsWriter());
        }

        /// <summary>
        /// Statistics and their settings go as length-prefixed bytes of the plugin serializer, so
        /// the reader can keep an unknown type raw; raw data read for an unknown type goes back
        /// unchanged.
        /// </summary>
        private static void WritePluginData<T>(SerializationStream stream, T data, bool isRaw, byte[] rawData, Guid statisticsTypeId, Func<IStatisticsSerializer, ICustomWriter<T>> getWriter)
        {
            var serializer = StatisticsSerializationController.Instance.GetSerializer(statisticsTypeId);
            if(serializer == null && isRaw)
            {
                stream.Write(rawData);
                return;
            }

            var writer = serializer == null ? null : getWriter(serializer);
            if(writer == null)
            {
                var message = string.Format(
                    "Сериализатор {0} типа {1} не зарегистрирован.", typeof(T).Name, statisticsTypeId);
                throw new SerializationException(message);
            }

            stream.Write(CustomSerializer.Instance.Serialize(writer, data).ToByteArray());
        }

        #endregion
    }
}
