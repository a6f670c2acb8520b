/*
 * Pairs a target kind, given as a value-type ReportTargetInfo, with an array of integer target
 * ids. Both are set once by the constructor and exposed as data members.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Targets
{
    [DataContract]
    public class ReportTargetCollection
    {
        public ReportTargetCollection(ReportTargetInfo reportTargetInfo, int[] targetIds)
        {
            ReportTargetInfo = reportTargetInfo;
            TargetIds = targetIds;
        }

        [DataMember]
        public ReportTargetInfo ReportTargetInfo
        {
            get;
            private set;
        }

        [DataMember]
        public int[] TargetIds
        {
            get;
            private set;
        }

        public ReportTargetCollection Clone()
        {
            var targetIds = new int[0];
            // A null or empty id array becomes a new empty array. Otherwise the ids are copied, so
            // the clone never shares its array with the original.
            if (TargetIds != null && TargetIds.Length != 0)
            {
                targetIds = new int[TargetIds.Length];
                Array.Copy(TargetIds, targetIds, TargetIds.Length);
            }
            return new ReportTargetCollection(ReportTargetInfo, targetIds);
        }
    }
}
