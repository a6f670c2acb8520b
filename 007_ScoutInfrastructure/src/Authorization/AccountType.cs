using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization
{
    /// <summary>
    /// Byte-based, because the binary format writes it as one byte.
    /// </summary>
    [DataContract]
    public enum AccountType : byte
    {
        [EnumMember]
        User = 0,
        [EnumMember]
        Administrator = 1,
        [EnumMember]
        Gateway = 2,
        [EnumMember]
        Template = 3,
        [EnumMember]
        Virtual = 4,
        // Used by the notifications list to keep API accounts from creating rules.
        [EnumMember]
        Api = 5,
        // Read by the online data's unit group setting to lock it for read-only accounts.
        [EnumMember]
        ReadOnly = 6
    }
}
