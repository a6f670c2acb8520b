/*
 * Writes the old fuel-estimation layout that the obsolete reader consumes: a version byte, then
 * four series, each as a presence flag, an optional initial point, a length and slice-relative
 * points.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Obsolete
{
	public class TrackFuelEstimationSliceWriter
	{
		public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackFuelEstimationSlice slice)
		{
			// A null writer returns before anything is written, even the version byte.
			if (writer == null)
			{
				return;
			}

			writer.WriteByte(Version);

			// A null slice becomes four empty series, so the output still has four false flags and
			// four zero lengths and reads back as an empty slice.
			if (slice == null)
			{
				slice = new TrackFuelEstimationSlice(
					null,
					new TrackFuelEstimationSlicePoint[0],
					null,
					new TrackFuelEstimationSlicePoint[0],
					null,
					new TrackFuelEstimationSlicePoint[0],
					null,
					new TrackFuelEstimationSlicePoint[0]);
			}

			WritePoints(writer, sliceTimestamp, slice.InitialMileagePoint, slice.MileagePoints);
			WritePoints(writer, sliceTimestamp, slice.InitialMotorIdlePoint, slice.MotorIdlePoints);
			WritePoints(writer, sliceTimestamp, slice.InitialWorkloadPoint, slice.WorkloadPoints);
			WritePoints(writer, sliceTimestamp, slice.InitialAdditionalConsumerPoint, slice.AdditionalConsumerPoints);
		}

		private static void WritePoints(
			OlapWriter writer,
			SliceTimestamp sliceTimestamp,
			TrackFuelEstimationSlicePoint? initialValue,
			IReadOnlyCollection<TrackFuelEstimationSlicePoint> points)
		{
			writer.WriteBoolean(initialValue.HasValue);

			if (initialValue != null)
			{
				writer.WriteDateTime(initialValue.Value.TimestampUtc);
				writer.WriteDouble(initialValue.Value.TotalFuelL);
				writer.WriteBoolean(initialValue.Value.IsOpenned);
			}

			// Null and empty point lists both write length 0, which reads back as an empty array.
			if (points == null || points.Count == 0)
			{
				writer.WriteLength(0);
				return;
			}

			writer.WriteLength(points.Count);

			foreach (var point in points)
			{
				writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
				writer.WriteDouble(point.TotalFuelL);
				writer.WriteBoolean(point.IsOpenned);
			}
		}

		private const byte Version = 1;
	}
}
