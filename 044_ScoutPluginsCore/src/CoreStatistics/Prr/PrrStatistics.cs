/*
 * Holds the road records, the unit records and a flag telling whether any data was found. The
 * constructor stores the given lists as they are, so null lists stay null, and the public readonly
 * fields keep those references for the object's lifetime.
 */
using Scout.Plugins.Core.Statistics;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	public sealed class PrrStatistics : IStatistics
	{
		#region Fields

		public readonly IReadOnlyList<PrrStatisticOnRoad> PrrStatisticOnRoad;
		public readonly IReadOnlyList<PrrStatisticOnUnit> PrrStatisticOnUnit;
		public readonly Boolean HasData;

		#endregion

		#region Ctors

		public PrrStatistics(IReadOnlyList<PrrStatisticOnRoad> prrStatisticOnRoad, IReadOnlyList<PrrStatisticOnUnit> prrStatisticOnUnit, Boolean hasData)
		{
			this.PrrStatisticOnRoad = prrStatisticOnRoad;
			this.PrrStatisticOnUnit = prrStatisticOnUnit;
			this.HasData = hasData;
		}

		#endregion
	}
}
