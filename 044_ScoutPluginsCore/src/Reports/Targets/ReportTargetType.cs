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
        [EnumMember]UnitsGroup = 5
    }
}
