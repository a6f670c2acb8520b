/*
 * Encodes a track statistics slice in format version 3, the layout handled by the reader's
 * version-3 path. Write emits the version, an optional initial period with absolute times, then
 * the period count and each period with its range end stored as an offset from the slice
 * timestamp. WritePeriodData appends the fields for each period type. A null slice is written as
 * an empty one.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics.Serialization.Obsolete {
	public class TrackStatisticsSliceWriter {

		private const byte Version = 3;

		public void Write( OlapWriter writer, SliceTimestamp sliceTimestamp, TrackStatisticsSlice slice ) {
			// A null writer writes nothing and raises no exception.
			if(writer == null) return;

			writer.WriteByte( Version );

			// A null slice still produces a version byte, a false initial flag and a zero length.
			if(slice == null) slice = new TrackStatisticsSlice( null, new TrackStatisticsSlicePeriod[0] );

			writer.WriteBoolean( slice.InitialPeriod != null );
			if(slice.InitialPeriod != null) {
				writer.WriteDateTime( slice.InitialPeriod.BeginTimeUtc );
				writer.WriteDateTime( slice.InitialPeriod.PartRangeUtc.Begin );
				writer.WriteDateTime( slice.InitialPeriod.PartRangeUtc.End );
				writer.WriteByte( (byte)slice.InitialPeriod.PeriodType );
				writer.WriteBoolean( slice.InitialPeriod.IsMacro );
				WritePeriodData( writer, slice.InitialPeriod );
			}

			IReadOnlyList<TrackStatisticsSlicePeriod> periods = slice.Periods;
			writer.WriteLength( periods.Count );
			var order = 0;
			foreach(var period in periods) {
				// Only the first period's begin time is stored; the reader rebuilds later begins
				// and range starts from previous range ends, so those values are not written.
				if(order == 0) {
					writer.WriteDateTime( period.BeginTimeUtc );
				}
				// The range end is stored relative to the slice timestamp, and the reader adds it
				// back.
				writer.WriteSliceTimeOffset( period.PartRangeUtc.End - sliceTimestamp );
				writer.WriteByte( (byte)period.PeriodType );
				writer.WriteBoolean( period.IsMacro );
				WritePeriodData( writer, period );
				++order;
			}
		}

		private static void WritePeriodData( OlapWriter writer, TrackStatisticsSlicePeriod period ) {
			if(period.PeriodType == TrackPeriodOlapType.Movement) {
				writer.WriteDouble( period.MileageKm );
				writer.WriteDouble( period.AverageSpeedKmh );
				writer.WriteDouble( period.MaximumSpeedKmh );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.MotorOnDuration) );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.MotorIdleDuration) );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.WorkloadDuration) );
			}
			if(period.PeriodType == TrackPeriodOlapType.Break) {
				writer.WriteDouble( period.MileageKm );
				writer.WriteDouble( period.AverageSpeedKmh );
			}
			if(period.PeriodType == TrackPeriodOlapType.Parking) {
				// Parking maximum speed is always written, which version 3 readers expect.
				writer.WriteDouble( period.MaximumSpeedKmh );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.MotorOnDuration) );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.MotorIdleDuration) );
				writer.WriteSliceTimeOffset( new SliceTimeOffset(period.WorkloadDuration) );

				writer.WriteBoolean( period.FirstLocation.HasValue );
				if(period.FirstLocation.HasValue) {
					writer.WriteDouble( period.FirstLocation.Value.Latitude );
					writer.WriteDouble( period.FirstLocation.Value.Longitude );

					// An absent address is a single 0 byte, with no text or distance after it.
					if(period.Address.HasValue) {
						writer.WriteByte( (byte)period.Address.Value.Type );
						writer.WriteString( period.Address.Value.AddressText );
						writer.WriteDouble( period.Address.Value.Distance );
					} else writer.WriteByte(0);

					// Null geofences are written as length 0, so reading them back gives an empty
					// array rather than null.
					if(period.Geofences != null) {
						writer.WriteLength( period.Geofences.Count );
						foreach(var geofence in period.Geofences) {
							writer.WriteInt32( geofence.Id );
							writer.WriteString( geofence.Name );
						}
					} else writer.WriteLength( 0 );
				}
			}
		}
	}
}
