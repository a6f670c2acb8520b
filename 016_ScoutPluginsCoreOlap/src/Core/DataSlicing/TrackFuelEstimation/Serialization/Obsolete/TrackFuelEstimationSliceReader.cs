/*
 * Reads the old fuel-estimation layout: a version byte that must be 1, then four point series in a
 * fixed order (mileage, motor idle, workload and additional consumer), each decoded by ReadPoints.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Obsolete
{
	public class TrackFuelEstimationSliceReader
	{
		public TrackFuelEstimationSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
		{
			if (reader == null)
			{
				return null;
			}

			byte version = reader.ReadByte();

			if (version != 1)
			{
				throw new SerializationException();
			}

			TrackFuelEstimationSlicePoint? initialMileagePoint;
			// The four calls must stay in this order, since each one consumes its series straight
			// from the stream.
			ReadPoints(reader, sliceTimestamp, out initialMileagePoint, out TrackFuelEstimationSlicePoint[] mileagePoints);

			TrackFuelEstimationSlicePoint? initialMotorIdlePoint;
			ReadPoints(reader, sliceTimestamp, out initialMotorIdlePoint, out TrackFuelEstimationSlicePoint[] motorIdlePoints);

			TrackFuelEstimationSlicePoint? initialWorkloadPoint;
			ReadPoints(reader, sliceTimestamp, out initialWorkloadPoint, out TrackFuelEstimationSlicePoint[] workloadPoints);

			TrackFuelEstimationSlicePoint? initialAdditionalConsumerPoint;
			ReadPoints(reader, sliceTimestamp, out initialAdditionalConsumerPoint, out TrackFuelEstimationSlicePoint[] additionalConsumerPoint);

			return new TrackFuelEstimationSlice(
				initialMileagePoint, mileagePoints,
				initialMotorIdlePoint, motorIdlePoints,
				initialWorkloadPoint, workloadPoints,
				initialAdditionalConsumerPoint, additionalConsumerPoint);
		}


		/// <summary>
		/// Each series is a flag, an optional initial point holding a full DateTime, fuel litres
		/// and an open flag, then a length and that many points. An empty series still takes a flag
		/// and a zero length.
		/// </summary>
		private static void ReadPoints(
			OlapReader reader,
			SliceTimestamp sliceTimestamp,
			out TrackFuelEstimationSlicePoint? initialPoint,
			out TrackFuelEstimationSlicePoint[] points)
		{
			bool hasInitialValue = reader.ReadBoolean();

			if (hasInitialValue)
			{
				var timestampUtc = reader.ReadDateTime();
				var totalFuelL = reader.ReadDouble();
				var isOpenned = reader.ReadBoolean();

				initialPoint = new TrackFuelEstimationSlicePoint(timestampUtc, totalFuelL, isOpenned);
			}
			else
			{
				initialPoint = null;
			}

			var count = reader.ReadLength();

			points = new TrackFuelEstimationSlicePoint[count];

			for (int i = 0; i < points.Length; i++)
			{
				// Point times are stored as offsets from the slice timestamp and are rebuilt by
				// adding them back.
				var timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
				var totalFuelL = reader.ReadDouble();
				var isOpenned = reader.ReadBoolean();

				var point = new TrackFuelEstimationSlicePoint(timestampUtc, totalFuelL, isOpenned);

				points[i] = point;
			}
		}
	}
}
