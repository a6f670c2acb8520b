/*
 * Writes gateway tasks and task states, singly or as arrays, into a SerializationStream in the
 * order GatewayTaskReader reads them. Fixed fields come first, then an optional configuration
 * written by the per-type writer that GatewayTaskSerializationController returns for the record's
 * type id. A type with no registered serializer, or one whose writer is null, makes the write fail
 * with a SerializationException.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.Serialization
{
    public class GatewayTaskWriter : ICustomWriter<GatewayTask>, ICustomWriter<GatewayTask[]>, ICustomWriter<GatewayTaskState>, ICustomWriter<GatewayTaskState[]>
    {
        void ICustomWriter<GatewayTask>.Write(SerializationStream stream, GatewayTask data)
        {
            WriteTask(stream, data);
        }
        void ICustomWriter<GatewayTask[]>.Write(SerializationStream stream, GatewayTask[] data)
        {
            // Arrays go through WriteArray with the same per-element method as the single-task
            // path, so each element has the same layout as a lone task.
            stream.WriteArray(data, WriteTask);
        }
        void ICustomWriter<GatewayTaskState>.Write(SerializationStream stream, GatewayTaskState data)
        {
            WriteTaskState(stream, data);
        }
        void ICustomWriter<GatewayTaskState[]>.Write(SerializationStream stream, GatewayTaskState[] data)
        {
            stream.WriteArray(data, WriteTaskState);
        }
        private void WriteTask(SerializationStream stream, GatewayTask task)
        {
            stream.Write(task.TaskId);
            stream.Write(task.TypeId);
            stream.Write(task.OriginationDateUtc);
            // The configuration callback uses task.TypeId, so the configuration must belong to
            // that type's serializer; the port task writer, for example, writes a configuration of
            // another type as null.
            stream.WriteNullableClass(task.Configuration, 
                configuration =>WriteTaskConfiguration(stream, task.TypeId, configuration));
        }
        private static void WriteTaskConfiguration(SerializationStream stream, Guid taskType, IGatewayTaskConfiguration configuration)
        {
            var serializer = GatewayTaskSerializationController.Instance.GetSerializer(taskType);
            var writer = serializer != null ? serializer.GetTaskWriter() : null;
            // The lookup failure is thrown before any of the configuration is written, but the
            // fixed fields before it are already in the stream.
            if (writer == null)
                throw new SerializationException("GatewayTask writer is not registered");
            CustomSerializer.Instance.Serialize(writer, stream, configuration);
        }
        private static void WriteTaskState(SerializationStream stream, GatewayTaskState taskState)
        {
            stream.Write(taskState.TaskId);
            stream.Write(taskState.TypeId);
            // Status is narrowed to one byte, the form GatewayTaskReader casts back.
            stream.Write((byte)taskState.Status);
            stream.Write(taskState.StatusDescription);
            stream.Write(taskState.ProcessingPercents);
            stream.Write(taskState.LastUpdateDate);
            stream.WriteNullableClass(taskState.Configuration,
                configuration => WriteTaskStateConfiguration(stream, taskState.TypeId, configuration));
        }
        private static void WriteTaskStateConfiguration(SerializationStream stream, Guid taskType, IGatewayTaskStateConfiguration configuration)
        {
            var serializer = GatewayTaskSerializationController.Instance.GetSerializer(taskType);
            var writer = serializer != null ? serializer.GetTaskStateWriter() : null;
            if (writer == null)
                throw new SerializationException("GatewayTaskState writer is not rigstered");
            CustomSerializer.Instance.Serialize(writer, stream, configuration);
        }
    }
}
