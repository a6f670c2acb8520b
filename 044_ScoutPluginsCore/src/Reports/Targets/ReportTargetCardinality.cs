/*
 * How many targets a report takes: none, one or many.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Targets
{
    public enum ReportTargetCardinality : byte
    {
        [EnumMember]None = 0,
        [EnumMember]One,
        [EnumMember]Many
    }
}
