/*
 * Checks a track mileage slice as two independent series, Movement and Break, through one shared
 * routine. For each series, an optional initial point is checked against the slice with the
 * before-slice check and each listed point with the in-slice check. Every total mileage is checked
 * along with its own point's timestamp. All findings go into one list that is returned as
 * SliceValidationInfo.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMileage
{
	/// <summary>
	/// Валидатор истории пробега пути.
	/// </summary>
	public class TrackMileageSliceValidator : ISliceValidator
	{
		/// <summary>
		/// Проверить данные среза.
		/// </summary>
		public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
		{
			var errors = new List<SliceValidationErrorInfo>();

			var value = slice as TrackMileageSlice;
			if (value == null)
				return null;

			// Each series name prefixes its data names, for example "Break.Point.Timestamp", so
			// errors from the two series can be told apart.
			AssertPeriod("Movement", value.InitialMovementPoint, value.MovementPoints, sliceTimestamp, errors);
			AssertPeriod("Break", value.InitialBreakPoint, value.BreakPoints, sliceTimestamp, errors);
			return new SliceValidationInfo(errors);
		}

		private static void AssertPeriod(string periodName, TrackMileageSlicePoint? initialPoint, IReadOnlyList<TrackMileageSlicePoint> points, SliceTimestamp sliceTimestamp, IList<SliceValidationErrorInfo> errors)
		{
			if (initialPoint != null)
			{
				CoreValidationHelper.AssertDateTimeBeforeSlice(periodName + ".InitialPoint.Timestamp", initialPoint.Value.TimestampUtc, sliceTimestamp, errors);
				CoreValidationHelper.AssertTotalMileageKm(periodName + ".InitialPoint.TotalMileageKm", initialPoint.Value.TotalMileageKm, initialPoint.Value.TimestampUtc, errors);
			}
			CoreValidationHelper.AssertNullReference(periodName + ".Points", points, errors);
			if (points != null)
			{
				// Points are value types, so there is no per-item null check as in the period
				// validators.
				foreach (var point in points)
				{
					CoreValidationHelper.AssertDateTimeInSlice(periodName + ".Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors);
					CoreValidationHelper.AssertTotalMileageKm(periodName + ".Point.TotalMileageKm", point.TotalMileageKm, point.TimestampUtc, errors);
				}
			}
		}
	}
}
