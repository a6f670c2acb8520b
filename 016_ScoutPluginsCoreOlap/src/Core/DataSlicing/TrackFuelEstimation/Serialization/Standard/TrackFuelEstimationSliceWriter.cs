/*
 * Writes a fuel-estimation slice in the standard layout: a version byte, then four series, each
 * with an optional initial point and a count. Series of 1 to 4 points are written as
 * slice-relative offsets by WriteOrdinary. Series of 5 or more first get a bounds block from
 * CreateBoundsInfo, written by WriteBoundsInfo, and then WriteAdaptive stores a full first point
 * followed by bounded millisecond and fuel deltas. CreateBoundsInfo and WriteAdaptive track the
 * same running values, so every written delta falls inside the bounds.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Standard
{
	public class TrackFuelEstimationSliceWriter
	{
		public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackFuelEstimationSlice data)
		{
			// Unlike the obsolete writer, a null slice writes nothing at all, not even the version
			// byte.
			if (writer == null || data == null)
			{
				return;
			}

			writer.WriteByte(Version);

			WritePoints(writer, sliceTimestamp, data.InitialMileagePoint, data.MileagePoints);
			WritePoints(writer, sliceTimestamp, data.InitialMotorIdlePoint, data.MotorIdlePoints);
			WritePoints(writer, sliceTimestamp, data.InitialWorkloadPoint, data.WorkloadPoints);
			WritePoints(writer, sliceTimestamp, data.InitialAdditionalConsumerPoint, data.AdditionalConsumerPoints);
		}


		private static void WritePoints(
			OlapWriter writer,
			SliceTimestamp sliceTimestamp,
			TrackFuelEstimationSlicePoint? initialValue,
			IReadOnlyCollection<TrackFuelEstimationSlicePoint> points)
		{
			writer.WriteBoolean(initialValue.HasValue);

			if (initialValue.HasValue)
			{
				writer.WriteDateTime(initialValue.Value.TimestampUtc);
				writer.WriteDouble(initialValue.Value.TotalFuelL);
				writer.WriteBoolean(initialValue.Value.IsOpenned);
			}

			// Null and empty lists both write count 0 and no bounds block.
			if (points == null || points.Count == 0)
			{
				writer.WriteCount(0);
				return;
			}

			writer.WriteCount(points.Count);

			if (points.Count >= AdaptiveWriteMinPointsRequiered)
			{
				var boundsInfo = CreateBoundsInfo(points);

				WriteBoundsInfo(writer, boundsInfo);
				WriteAdaptive(writer, boundsInfo, points);
			}
			else
			{
				WriteOrdinary(writer, sliceTimestamp, points);
			}
		}
		private const int AdaptiveWriteMinPointsRequiered = 5;


		/// <summary>
		/// Walks the points once, keeping the min and max of consecutive deltas. For example, times
		/// at 0, 100 and 300 ms give deltas 100 and 200, so the bounds are 100 and 200.
		/// </summary>
		private static TrackFuelEstimationSliceBoundsInfo CreateBoundsInfo(IReadOnlyCollection<TrackFuelEstimationSlicePoint> points)
		{
			long? timestampMinChange = null;
			long? timestampMaxChange = null;
			long? timestampPrevValue = null;

			double? totalFuelMinChange = null;
			double? totalFuelMaxChange = null;
			double? totalFuelPrevValue = null;

			bool? isOpenedFirstValue = null;
			bool? isOpened = null;

			foreach (var point in points)
			{
				if (timestampPrevValue == null)
				{
					timestampPrevValue = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
				}
				else
				{
					var timestampChange = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - timestampPrevValue;

					if (timestampMinChange == null || timestampMinChange > timestampChange)
					{
						timestampMinChange = timestampChange;
					}

					if (timestampMaxChange == null || timestampMaxChange < timestampChange)
					{
						timestampMaxChange = timestampChange;
					}

					timestampPrevValue = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
				}

				if (totalFuelPrevValue == null)
				{
					totalFuelPrevValue = point.TotalFuelL;
				}
				else
				{
					var totalFuelChange = point.TotalFuelL - totalFuelPrevValue.Value;

					if (totalFuelMinChange == null || totalFuelMinChange > totalFuelChange)
					{
						totalFuelMinChange = totalFuelChange;
					}

					if (totalFuelMaxChange == null || totalFuelMaxChange < totalFuelChange)
					{
						totalFuelMaxChange = totalFuelChange;
					}

					// The running fuel advances by the rounded delta, as in WriteAdaptive, so the
					// min and max here are measured against the same values it writes deltas from.
					totalFuelPrevValue += Math.Round(totalFuelChange, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
				}

				// IsOpened keeps the shared flag when all points agree and becomes null at the
				// first mismatch. For example, true, true, true yields true, while true, false
				// yields null.
				if (isOpenedFirstValue == null)
				{
					isOpenedFirstValue = point.IsOpenned;
					isOpened = point.IsOpenned;
				}
				else if (isOpenedFirstValue != point.IsOpenned)
				{
					isOpened = null;
				}
			}

			// Timestamps are truncated to whole milliseconds before taking deltas, as in WriteAdaptive.
			// With one point there are no deltas and both bounds are zero.
			return new TrackFuelEstimationSliceBoundsInfo
			{
				TimestampMinChangeMs = timestampMinChange ?? 0,
				TimestampMaxChangeMs = timestampMaxChange ?? 0,
				TotalFuelMinChangeL = totalFuelMinChange ?? 0,
				TotalFuelMaxChangeL = totalFuelMaxChange ?? 0,
				IsOpened = isOpened
			};
		}

		/// <summary>
		/// The field order here, two Int64 timestamp limits, two fuel limits and a nullable flag,
		/// is the order a reader must follow.
		/// </summary>
		private static void WriteBoundsInfo(OlapWriter writer, TrackFuelEstimationSliceBoundsInfo boundsInfo)
		{
			writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
			writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);

			writer.WriteDouble(boundsInfo.TotalFuelMinChangeL);
			writer.WriteDouble(boundsInfo.TotalFuelMaxChangeL);

			writer.WriteNullableBoolean(boundsInfo.IsOpened);
		}

		/// <summary>
		/// Per-point open flags are written only when IsOpened is null; when the value is shared,
		/// the bounds block already carries it.
		/// </summary>
		private static void WriteAdaptive(
			OlapWriter writer,
			TrackFuelEstimationSliceBoundsInfo boundsInfo,
			IReadOnlyCollection<TrackFuelEstimationSlicePoint> points)
		{
			bool first = true;

			long timestampPrevMs = 0;
			double totalFuelPrev = 0;

			var timestampValueBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
			var totalFuelValueBounds = new CoreValidationRealValueBounds(boundsInfo.TotalFuelMinChangeL, boundsInfo.TotalFuelMaxChangeL);

			foreach (var point in points)
			{
				var totalFuelPlaces = CoreValdiationSliceDataBounds.FuelPlacesCount;

				if (first)
				{
					writer.WriteDateTime(point.TimestampUtc);
					timestampPrevMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

					// The first fuel value is written unbounded and unrounded, and it seeds the
					// running value both here and in CreateBoundsInfo.
					writer.WriteDouble(point.TotalFuelL);
					totalFuelPrev = point.TotalFuelL;

					if (!boundsInfo.IsOpened.HasValue)
					{
						writer.WriteBoolean(point.IsOpenned);
					}

					first = false;
				}
				else
				{
					// Each delta is one of those CreateBoundsInfo measured its min and max over,
					// so it always falls within these bounds.
					writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - timestampPrevMs, timestampValueBounds);
					writer.WriteDouble(point.TotalFuelL - totalFuelPrev, totalFuelValueBounds, totalFuelPlaces);

					if (!boundsInfo.IsOpened.HasValue)
					{
						writer.WriteBoolean(point.IsOpenned);
					}

					// The previous fuel is the one the reader rebuilds, as in the bounds, so
					// rounding errors on fuel deltas do not pile up across points.
					timestampPrevMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
					totalFuelPrev += Math.Round(point.TotalFuelL - totalFuelPrev, (int)totalFuelPlaces);
				}
			}
		}

		/// <summary>
		/// Uses the same per-point layout as the obsolete writer (offset, fuel and flag), but the
		/// series is preceded by WriteCount instead of WriteLength.
		/// </summary>
		private static void WriteOrdinary(
			OlapWriter writer,
			SliceTimestamp sliceTimestamp,
			IReadOnlyCollection<TrackFuelEstimationSlicePoint> points)
		{
			foreach (var point in points)
			{
				writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
				writer.WriteDouble(point.TotalFuelL);
				writer.WriteBoolean(point.IsOpenned);
			}
		}
		private static readonly byte Version = 1;
	}
}
