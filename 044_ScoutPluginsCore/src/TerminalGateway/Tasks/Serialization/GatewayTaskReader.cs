/*
 * Reads gateway tasks and task states, singly or as arrays, from a DeserializationStream. Each
 * record starts with fixed fields, including a type id, and ends with an optional configuration
 * whose format depends on that type: the type id is used to ask GatewayTaskSerializationController
 * for the per-type serializer, whose reader then decodes the payload. The field order must match
 * GatewayTaskWriter exactly.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.Serialization
{
    public class GatewayTaskReader : ICustomReader<GatewayTask>, ICustomReader<GatewayTask[]>, ICustomReader<GatewayTaskState>, ICustomReader<GatewayTaskState[]>
    {
        public GatewayTask Read(DeserializationStream stream)
        {
            return ReadTask(stream);
        }
        GatewayTask[] ICustomReader<GatewayTask[]>.Read(DeserializationStream stream)
        {
            return stream.ReadArray<GatewayTask>(ReadTask);
        }
        private static GatewayTask ReadTask(DeserializationStream stream)
        {
            var taskId = stream.ReadGuid();
            // The type id must be read before the configuration, because it chooses which
            // registered reader decodes the payload.
            var typeId = stream.ReadGuid();
            var originationDateUtc = stream.ReadDateTime();
            // The lambda captures stream and typeId, so the per-type lookup runs only inside the
            // ReadNullableClass callback.
            var configuration = stream.ReadNullableClass(() => ReadTaskConfiguration(stream, typeId));

            return new GatewayTask
            {
                TaskId = taskId,
                TypeId = typeId,
                OriginationDateUtc = originationDateUtc,
                Configuration = configuration
            };
        }
        private static IGatewayTaskConfiguration ReadTaskConfiguration(DeserializationStream stream, Guid taskType)
        {
            var serializer = GatewayTaskSerializationController.Instance.GetSerializer(taskType);
            var reader = serializer != null ? serializer.GetTaskReader() : null;
            // Either an unregistered type id or a serializer with no task reader ends in a
            // SerializationException, so nothing more of this record is read.
            if (reader == null)
                throw new SerializationException("GatewayTask reader is not registered.");
            return CustomSerializer.Instance.Deserialize(reader, stream);
        }
        private GatewayTaskState ReadTaskState(DeserializationStream stream)
        {
            var taskId = stream.ReadGuid();
            var typeId = stream.ReadGuid();
            // Status is a single byte cast to GatewayTaskStatus, mirroring the byte written by
            // GatewayTaskWriter.
            var status = (GatewayTaskStatus)stream.ReadByte();
            var statusDescription = stream.ReadString();
            var processingPercents = stream.ReadDouble();
            var lastUpdateDate = stream.ReadDateTime();
            var configuration = stream.ReadNullableClass(() => ReadTaskStateConfiguration(stream, typeId));

            return new GatewayTaskState
            {
                TaskId = taskId,
                TypeId = typeId,
                Status = status,
                StatusDescription = statusDescription,
                ProcessingPercents = processingPercents,
                LastUpdateDate = lastUpdateDate,
                Configuration = configuration
            };
        }
        private static IGatewayTaskStateConfiguration ReadTaskStateConfiguration(DeserializationStream stream, Guid taskType)
        {
            var serializer = GatewayTaskSerializationController.Instance.GetSerializer(taskType);
            var reader = serializer != null ? serializer.GetTaskStateReader() : null;
            // Same failure rule as for task configurations, but here the serializer's state reader
            // is the one asked for.
            if (reader == null)
                throw new SerializationException("GatewayTaskState reader is not registered.");
            return CustomSerializer.Instance.Deserialize(reader, stream);
        }
        GatewayTaskState ICustomReader<GatewayTaskState>.Read(DeserializationStream stream)
        {
            return ReadTaskState(stream);
        }
        GatewayTaskState[] ICustomReader<GatewayTaskState[]>.Read(DeserializationStream stream)
        {
            return stream.ReadArray<GatewayTaskState>(ReadTaskState);
        }
    }
}
