/*
 * Decodes a version-1 slice of track period statistics from an OlapReader into a
 * TrackPeriodStatisticsSlice. Read checks the version byte, then calls ReadPoints three times in a
 * fixed order: movement, parking, then break. The stream must therefore hold the three groups in
 * that same order. Each group is an optional full initial point, followed by a length and points
 * stored relative to the slice timestamp and to the initial point's total duration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete
{
	public class TrackPeriodStatisticsSliceReader
	{
		/// <summary>
		/// Reads one group. It reads a presence flag and, if the flag is set, an absolute initial
		/// point. Then it reads a length and that many points.
		/// </summary>
		private static void ReadPoints(
			OlapReader reader, SliceTimestamp sliceTimestamp, out TrackPeriodStatisticsSlicePoint? initialValue,
			out List<TrackPeriodStatisticsSlicePoint> points)
		{
			if (reader.ReadBoolean())
			{
				var timestamp = reader.ReadDateTime();
				var totalDuration = reader.ReadTimeSpan();
				var isOpenned = reader.ReadBoolean();

				initialValue = new TrackPeriodStatisticsSlicePoint(timestamp, totalDuration, isOpenned);
			}
			else
				initialValue = null;

			// Stored point durations are deltas from the initial point's total, and with no
			// initial point the base is zero. For example, an initial point of 10 min plus a
			// stored 3 min gives 13 min.
			var initialDuration = initialValue == null
				? TimeSpan.Zero
				: initialValue.Value.TotalDuration;

			var length = reader.ReadLength();
			points = new List<TrackPeriodStatisticsSlicePoint>(length);
			for (var i = 0; i < length; i++)
			{
				// The timestamp is stored as an offset from the caller's slice timestamp, so the
				// same slice timestamp used when writing must be passed here.
				var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
				var duration = new TrackPeriodStatisticsSliceTimeOffset(reader.ReadInt64()).ToTimeSpan();
				var isOpenned = reader.ReadBoolean();

				var value = new TrackPeriodStatisticsSlicePoint(
					timestamp, initialDuration + duration, isOpenned);
				points.Add(value);
			}
		}

		/// <summary>
		/// A null reader yields null rather than an exception.
		/// </summary>
		public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
		{
			if (reader == null)
				return null;

			// Only version 1 is accepted. Any other first byte throws SerializationException
			// before anything else is read.
			if (reader.ReadByte() != 1)
				throw new SerializationException("Version mismatch");

			TrackPeriodStatisticsSlicePoint? movementInitialValue;
			List<TrackPeriodStatisticsSlicePoint> movements;
			ReadPoints(reader, sliceTimestamp, out movementInitialValue, out movements);

			TrackPeriodStatisticsSlicePoint? parkingInitialValue;
			List<TrackPeriodStatisticsSlicePoint> parkings;
			ReadPoints(reader, sliceTimestamp, out parkingInitialValue, out parkings);

			TrackPeriodStatisticsSlicePoint? breakInitialValue;
			List<TrackPeriodStatisticsSlicePoint> breaks;
			ReadPoints(reader, sliceTimestamp, out breakInitialValue, out breaks);

			return new TrackPeriodStatisticsSlice(
				movementInitialValue, movements, parkingInitialValue, parkings, breakInitialValue, breaks);
		}
	}
}
