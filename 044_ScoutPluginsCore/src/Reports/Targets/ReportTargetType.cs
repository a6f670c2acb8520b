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
        /// (export to a file, archive, and their connections), numbered on from 6.
        /// </summary>
        [EnumMember]Export = 6,
        [EnumMember]Archive = 7,
        [EnumMember]HadoopFileSystemConnection = 8,
        [EnumMember]ArchiveConnection = 9,
        [EnumMember]PlatformOnly = 10
    }
}
