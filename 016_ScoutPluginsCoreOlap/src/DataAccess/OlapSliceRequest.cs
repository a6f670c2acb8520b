using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.DataAccess
{
	/// <summary>
	/// Represents container of request params to get slices
	/// </summary>
	public class OlapSliceRequest
	{
		/// <summary>
		/// Target id
		/// </summary>
		public readonly int TargetId;

		/// <summary>
		/// Target type
		/// </summary>
		public readonly Guid TargetType;

		/// <summary>
		/// Period
		/// </summary>
		public readonly SliceTimestampRange Period;

		/// <summary>
		/// List of dimensions ids
		/// </summary>
		public readonly IReadOnlyList<Guid> DimensionIds;

		/// <summary>
		/// Instantiates new <see cref="OlapSliceRequest"/>
		/// </summary>
		/// <param name="targetType">Target type</param>
		/// <param name="targetId">Target id</param>
		/// <param name="period">Period</param>
		/// <param name="dimensionIds">List of dimensions ids</param>
		public OlapSliceRequest(Guid targetType, int targetId, SliceTimestampRange period, IReadOnlyList<Guid> dimensionIds)
		{
			// DimensionIds may be null; the writer sends it as an empty list.
			TargetType = targetType;
			TargetId = targetId;
			Period = period;
			DimensionIds = dimensionIds;
		}
	}
}
