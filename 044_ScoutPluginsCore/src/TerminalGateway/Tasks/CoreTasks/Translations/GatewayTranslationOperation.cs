/*
 * Names the gateway translation operations None through Stop as 0 to 5, the same first six values
 * as GatewayPortOperation.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations
{
    public enum GatewayTranslationOperation : byte
    {
        [EnumMember] None = 0,
        [EnumMember] Create = 1,
        [EnumMember] Update = 2,
        [EnumMember] Delete = 3,
        [EnumMember] Start = 4,
        [EnumMember] Stop = 5
    }
}
