/*
 * Identifies a report target by type and cardinality as a serializable value type. Equality
 * compares both fields, so it can serve as a key in hashed collections.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Targets
{
    [DataContract]
    public struct ReportTargetInfo : IEquatable<ReportTargetInfo>
    {
        public ReportTargetInfo(ReportTargetType reportTargetType, ReportTargetCardinality reportTargetCardinality) : this()
        {
            ReportTargetType = reportTargetType;
            ReportTargetCardinality = reportTargetCardinality;
        }

        [DataMember]
        public ReportTargetType ReportTargetType
        {
            get;
            private set;
        }

        [DataMember]
        public ReportTargetCardinality ReportTargetCardinality
        {
            get;
            private set;
        }
        
        public override bool Equals(object obj)
        {
            // A boxed ReportTargetInfo compares by value, and null or any other type gives false.
            return obj is ReportTargetInfo && Equals((ReportTargetInfo) obj);
        }

        public bool Equals(ReportTargetInfo other)
        {
            return ReportTargetType == other.ReportTargetType && ReportTargetCardinality == other.ReportTargetCardinality;
        }

        public override int GetHashCode()
        {
            // Cardinality fills the second byte and type the lowest. Cardinality 1 with type 2
            // gives (1 << 8) | 2 = 258. Equal values always give equal hashes.
            return (byte)ReportTargetCardinality << 8 | (byte)ReportTargetType;
        }
    }
}
