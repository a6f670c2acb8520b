/*
 * Names the gateway port operations as 0 to 6; the DataContract and EnumMember marks let
 * data-contract serialization carry each value by its member name.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports
{
    [DataContract]
    public enum GatewayPortOperation : byte
    {
        [EnumMember] None = 0,
        [EnumMember] Create = 1,
        [EnumMember] Update = 2,
        [EnumMember] Delete = 3,
        [EnumMember] Start = 4,
        [EnumMember] Stop = 5,
        [EnumMember] UpdateFilter = 6
    }
}
