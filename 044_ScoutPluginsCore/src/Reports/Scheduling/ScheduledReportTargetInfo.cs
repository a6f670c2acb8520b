/*
 * A value type pairing a report target type with a cardinality. Implicit operators convert it both
 * ways to ReportTargetInfo, so either form can stand in for the other. Equality against either
 * type compares both fields, and the hash packs both into one int.
 */
using System;

using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	public struct ScheduledReportTargetInfo: IEquatable<ScheduledReportTargetInfo>, IEquatable<ReportTargetInfo>
	{
		/// <summary>
		/// The call to this() is needed so the struct's auto-properties can be assigned inside a
		/// constructor.
		/// </summary>
		public ScheduledReportTargetInfo(ReportTargetType reportTargetType, ReportTargetCardinality reportTargetCardinality) : this()
		{
			ReportTargetType = reportTargetType;
			ReportTargetCardinality = reportTargetCardinality;
		}
		public ReportTargetType ReportTargetType { get; private set; }
		public ReportTargetCardinality ReportTargetCardinality { get; private set; }

		public bool Equals(ReportTargetInfo other)
		{
			return ReportTargetType == other.ReportTargetType && ReportTargetCardinality == other.ReportTargetCardinality;
		}

		/// <summary>
		/// Only a boxed ScheduledReportTargetInfo can match here. A boxed ReportTargetInfo gives
		/// false, because the is check does not apply the implicit conversions, even though
		/// Equals(ReportTargetInfo) would accept the same values.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is ScheduledReportTargetInfo && Equals((ScheduledReportTargetInfo) obj);
		}

		public bool Equals(ScheduledReportTargetInfo other)
		{
			return ReportTargetType == other.ReportTargetType && ReportTargetCardinality == other.ReportTargetCardinality;
		}

		public override int GetHashCode()
		{
			// Each enum is cast to byte before combining, so only its low 8 bits count. For
			// example, cardinality 2 and type 5 give (2 << 8) | 5 = 517.
			return ((byte)ReportTargetCardinality << 8) | ((byte)ReportTargetType);
		}

		public static implicit operator ReportTargetInfo(ScheduledReportTargetInfo targetInfo)
		{
			return new ReportTargetInfo(targetInfo.ReportTargetType, targetInfo.ReportTargetCardinality);
		}

		public static implicit operator ScheduledReportTargetInfo(ReportTargetInfo targetInfo)
		{
			return new ScheduledReportTargetInfo(targetInfo.ReportTargetType, targetInfo.ReportTargetCardinality);
		}
	}
}
