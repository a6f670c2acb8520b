/*
 * Encodes a TrackPeriodStatisticsSlice in the version-1 layout that the obsolete reader decodes.
 * After the version byte, it writes the movement, parking and break groups in that order. Each
 * group is a presence flag with an absolute initial point, then a length and the points. Each
 * point stores its timestamp as an offset from the slice timestamp and its total duration as a
 * delta from the group's initial point, so the reader restores both by adding the same bases back.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete
{
	public class TrackPeriodStatisticsSliceWriter
	{
		public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackPeriodStatisticsSlice data)
		{
			// A null writer or slice writes nothing at all, not even the version byte.
			if (writer == null || data == null)
				return;

			// This version byte must match the value the reader checks first.
			writer.WriteByte(1);

			//  movement
			if (data.InitialMovementPoint != null)
			{
				writer.WriteBoolean(true);
				writer.WriteDateTime(data.InitialMovementPoint.Value.TimestampUtc);
				writer.WriteTimeSpan(data.InitialMovementPoint.Value.TotalDuration);
				writer.WriteBoolean(data.InitialMovementPoint.Value.IsOpenned);
			}
			else
				writer.WriteBoolean(false);

			// A null list and an empty list are both written as length 0, so both read back as an
			// empty list.
			if (data.MovementPoints == null || data.MovementPoints.Count == 0)
				writer.WriteLength(0);
			else
			{
				writer.WriteLength(data.MovementPoints.Count);
				foreach (var point in data.MovementPoints)
				{
					writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
					// With no initial point, GetValueOrDefault returns a default struct whose
					// TotalDuration is zero, so the full duration is stored. For example, an
					// initial point of 10 min and a point of 13 min store 3 min.
					writer.WriteInt64(
						new TrackPeriodStatisticsSliceTimeOffset(point.TotalDuration - data.InitialMovementPoint.GetValueOrDefault().TotalDuration)
							.ValueMsShift);
					writer.WriteBoolean(point.IsOpenned);
				}
			}

			//  park
			if (data.InitialParkingPoint != null)
			{
				writer.WriteBoolean(true);
				writer.WriteDateTime(data.InitialParkingPoint.Value.TimestampUtc);
				writer.WriteTimeSpan(data.InitialParkingPoint.Value.TotalDuration);
				writer.WriteBoolean(data.InitialParkingPoint.Value.IsOpenned);
			}
			else
				writer.WriteBoolean(false);

			// Same layout as the movement group, but based on the parking initial point.
			if (data.ParkingPoints == null || data.ParkingPoints.Count == 0)
				writer.WriteLength(0);
			else
			{
				writer.WriteLength(data.ParkingPoints.Count);
				foreach (var point in data.ParkingPoints)
				{
					writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
					writer.WriteInt64(
						new TrackPeriodStatisticsSliceTimeOffset(point.TotalDuration - data.InitialParkingPoint.GetValueOrDefault().TotalDuration)
							.ValueMsShift);
					writer.WriteBoolean(point.IsOpenned);
				}
			}

			//  break
			if (data.InitialBreakPoint != null)
			{
				writer.WriteBoolean(true);
				writer.WriteDateTime(data.InitialBreakPoint.Value.TimestampUtc);
				writer.WriteTimeSpan(data.InitialBreakPoint.Value.TotalDuration);
				writer.WriteBoolean(data.InitialBreakPoint.Value.IsOpenned);
			}
			else
				writer.WriteBoolean(false);

			// Same layout again for breaks, and this group ends the record.
			if (data.BreakPoints == null || data.BreakPoints.Count == 0)
				writer.WriteLength(0);
			else
			{
				writer.WriteLength(data.BreakPoints.Count);
				foreach (var point in data.BreakPoints)
				{
					writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
					writer.WriteInt64(
						new TrackPeriodStatisticsSliceTimeOffset(point.TotalDuration - data.InitialBreakPoint.GetValueOrDefault().TotalDuration)
							.ValueMsShift);
					writer.WriteBoolean(point.IsOpenned);
				}
			}
		}
	}
}
