/*
 * Reports the progress of a gateway task under a data contract. The constructors chain, so the
 * status overload first copies TaskId and TypeId from the task. When the task is null, both ids
 * stay Guid.Empty. Members left at their defaults, such as a zero ProcessingPercents, are omitted
 * when serialized, except Configuration, which is emitted even when null.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class GatewayTaskState
    {
        public GatewayTaskState()
        {
        }

        public GatewayTaskState(GatewayTask task) : this()
        {
            if (task != null)
            {
                TaskId = task.TaskId;
                TypeId = task.TypeId;
            }
        }

        public GatewayTaskState(GatewayTask task, GatewayTaskStatus status) : this(task)
        {
            this.Status = status;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid TaskId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid TypeId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public GatewayTaskStatus Status { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string StatusDescription { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double ProcessingPercents { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime LastUpdateDate { get; set; }

        [DataMember]
        public IGatewayTaskStateConfiguration Configuration { get; set; }
    }
}
