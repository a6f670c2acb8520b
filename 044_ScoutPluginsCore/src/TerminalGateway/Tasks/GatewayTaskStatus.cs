/*
 * Gives a gateway task's status as data-contract values: None 0, Enqueued 1, Processing 2, then
 * Failure, Succeed or Skipped.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    [DataContract]
    public enum GatewayTaskStatus : byte
    {
        [EnumMember] None = 0,
        [EnumMember] Enqueued = 1,
        [EnumMember] Processing = 2,
        [EnumMember] Failure = 3,
        [EnumMember] Succeed = 4,
        [EnumMember] Skipped = 5
    }
}
