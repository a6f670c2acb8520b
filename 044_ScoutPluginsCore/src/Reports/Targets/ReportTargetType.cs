using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Targets
{
    public enum ReportTargetType : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]Unit,
        [EnumMember]Driver,
        [EnumMember]Company,

        /// <summary>
        /// Explicit values pin these members so their numbers stay fixed if members above are
        /// reordered.
        /// </summary>
        [EnumMember]EmployeeGroup = 4,
        [EnumMember]UnitsGroup = 5,

        /// <summary>
        /// Delivery targets the reports module reads from descriptors and offers in the wizard
        /// (export to a file, archive, and their connections).
        /// </summary>
        [EnumMember]Export = 6,
        [EnumMember]Archive = 7,
        [EnumMember]HadoopFileSystemConnection = 8,
        [EnumMember]ArchiveConnection = 9,
        [EnumMember]PlatformOnly = 10,
        /// <summary>
        /// Unit scopes: the report wizard keeps their ids as the selected scopes, the report list
        /// names them by scope name, and the scheduler shows them in the scopes tree.
        /// </summary>
        [EnumMember]Scope = 11,
        [EnumMember]ScopeUnits = 12,
        [EnumMember]ScopesUnits = 13,
        [EnumMember]ScopeUnitGroup = 14,
        /// <summary>
        /// Traffic consumption, for which the wizard makes no build-time estimate.
        /// </summary>
        [EnumMember]TrafficConsumption = 15,
        /// <summary>
        /// Employees, chosen in the scheduler from the employees groups tree.
        /// </summary>
        [EnumMember]Employee = 16,
        /// <summary>
        /// Performance of units (by identifier) and of drivers: the wizard estimates the build time
        /// from the selected units or drivers and the number of days.
        /// </summary>
        [EnumMember]IdentifierPerformance = 17,
        [EnumMember]DriverPerformance = 18
    }
}
