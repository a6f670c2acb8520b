using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Ordered by growing rights, from Reader to Administrator; comparisons on the numeric value depend on
    /// this order.
    /// </summary>
    [DataContract]
    public enum PositionRole : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]Reader,
        [EnumMember]Member,
        [EnumMember]Editor,
        [EnumMember]Owner,
        [EnumMember]Administrator
    }
}
