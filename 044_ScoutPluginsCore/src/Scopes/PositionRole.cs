using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Ordered by growing rights, from Reader to Administrator; comparisons on the numeric value depend on
    /// this order. The named roles of units, terminals, drivers, geozones and positions follow
    /// Administrator in the order listed, so a ">=" against one of them holds for it and the roles listed
    /// after it, and for none of Reader to Administrator.
    /// </summary>
    [DataContract]
    public enum PositionRole : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]Reader,
        [EnumMember]Member,
        [EnumMember]Editor,
        [EnumMember]Owner,
        [EnumMember]Administrator,
        [EnumMember]User,
        [EnumMember]Operator,
        [EnumMember]Driver,
        [EnumMember]Conductor,
        [EnumMember]Mechanic,
        [EnumMember]Dispatcher,
        [EnumMember]Disponent,
        [EnumMember]Employee,
        [EnumMember]Vehicle,
        [EnumMember]Server,
        [EnumMember]Controlled,
        [EnumMember]AccessAndCommands,
        [EnumMember]Support,
        [EnumMember]Partners,
        [EnumMember]Copartner,
        [EnumMember]Write,
        [EnumMember]EditByUser,
        [EnumMember]Delete,
        [EnumMember]Manage,
        [EnumMember]ManageAllRights,
        [EnumMember]SharedGlobal,
        [EnumMember]SystemGroupHead,
        [EnumMember]ProjectManager,
        [EnumMember]VetoedPublisher,
        [EnumMember]ApplicationAdmin
    }
}
