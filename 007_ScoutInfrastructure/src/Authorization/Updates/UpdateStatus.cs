/*
 * Byte-backed update state, from None (0) to UpdateRequired (3), sent as one byte by the
 * authorization writer.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization.Updates
{
    [DataContract]
    public enum UpdateStatus : byte
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Updated = 1,
        [EnumMember]
        UpdateAvailable = 2,
        [EnumMember]
        UpdateRequired = 3
    }
}
