/*
 * Decodes a track speed slice from an OlapReader: a version byte, an optional initial point, then
 * a count of change points. When more than five points follow, a bounds header is read first and
 * the points are decoded with bounded reads and millisecond deltas. Otherwise each point is an
 * offset from the slice timestamp, a double and a boolean. Fields are read strictly in stream
 * order, so reordering any read changes the format. The points and initial value are wrapped in a
 * TrackSpeedSlice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Standard {
	internal class TrackSpeedSliceReader {
		/// <summary>
		/// Only format version 1 is accepted; any other first byte throws before anything else is
		/// consumed.
		/// </summary>
		private static readonly byte Version = 1;
		/// <summary>
		/// The comparison below is strictly greater: a count of 5 still uses the ordinary layout,
		/// while 6 switches to the bounds header and adaptive layout.
		/// </summary>
		private const Int32 AdaptiveReadMinPointsRequiered = 5;

		public ISliceData Read( OlapReader reader, SliceTimestamp sliceTimestamp ) {
			// A null reader yields a null slice rather than an exception.
			if(reader == null) return null;

			if(reader.ReadByte() != Version) throw new SerializationException( "Version mismatch" );

			TrackSpeedSlicePoint? initialValue = null;
			// Presence flag: when true, the timestamp, speed and open flag of the initial point
			// follow in that order.
			if(reader.ReadBoolean()) {
				var timestampUtc = reader.ReadDateTime();
				var value = reader.ReadDouble();
				var isOpenned = reader.ReadBoolean();
				initialValue = new TrackSpeedSlicePoint(
					timestampUtc,
					value,
					isOpenned );
			}

			var count = reader.ReadCount();
			List<TrackSpeedSlicePoint> changes;
			// Example: count 3 reads three ordinary points with no header; count 10 reads the
			// bounds header and then ten adaptive points.
			if(count > AdaptiveReadMinPointsRequiered) {
				var boundsInfo = ReadBoundsInfo( reader );
				changes = ReadAdaptive( reader, boundsInfo, count );
			} else changes = ReadOrdinary( reader, sliceTimestamp, count );

			return new TrackSpeedSlice( initialValue, changes );
		}

		private static TrackSpeedSliceBoundsInfo ReadBoundsInfo( OlapReader reader ) {
			return new TrackSpeedSliceBoundsInfo() {
				TimestampMinChangeMs = reader.ReadInt64(),
				TimestampMaxChangeMs = reader.ReadInt64(),
				SpeedMinKmh = reader.ReadDouble(),
				SpeedMaxKmh = reader.ReadDouble(),
				IsOpened = reader.ReadNullableBoolean()
			};
		}

		private static List<TrackSpeedSlicePoint> ReadAdaptive( OlapReader reader, TrackSpeedSliceBoundsInfo boundsInfo, Int32 count ) {
			var points = new List<TrackSpeedSlicePoint>( count );
			var isFirst = true;
			Int64 previousTimestampMs = 0;
			TrackSpeedSlicePoint firstPoint, nextPoint;
			// The header's delta and speed ranges are passed to the bounded read overloads for
			// every point after this.
			var timestampMsBounds = new CoreValidationIntegerValueBounds( boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs );
			var speedKmhBounds = new CoreValidationRealValueBounds( boundsInfo.SpeedMinKmh, boundsInfo.SpeedMaxKmh );
			Int64 nextTimestampMs;
			Double nextSpeedKmh;
			for(var i = 0; i < count; i++) {
				Boolean nextIsOpened;
				// The first point is stored as a full DateTime, not as a delta.
				if(isFirst) {
					firstPoint = new TrackSpeedSlicePoint();
					firstPoint.TimestampUtc = reader.ReadDateTime();
					firstPoint.SpeedKmh = reader.ReadDouble( speedKmhBounds, CoreValdiationSliceDataBounds.SpeedPlacesCount );
					// When the header carries an open flag, every point takes that value and no
					// per-point boolean is in the stream.
					if(!boundsInfo.IsOpened.HasValue)
						firstPoint.IsOpenned = reader.ReadBoolean();
					else
						firstPoint.IsOpenned = boundsInfo.IsOpened.Value;
					points.Add( firstPoint );
					isFirst = false;
				} else {
					// Later timestamps are a running sum of decoded millisecond deltas; the sum
					// starts at 0 and is only advanced in this branch.
					nextTimestampMs = previousTimestampMs + reader.ReadInt64( timestampMsBounds );
					nextSpeedKmh = reader.ReadDouble( speedKmhBounds, CoreValdiationSliceDataBounds.SpeedPlacesCount );
					if(!boundsInfo.IsOpened.HasValue)
						nextIsOpened = reader.ReadBoolean();
					else
						nextIsOpened = boundsInfo.IsOpened.Value;
					// Milliseconds become ticks at 10,000 per millisecond, e.g. 1,000 ms gives
					// 10,000,000 ticks; the resulting DateTime has Unspecified kind.
					nextPoint = new TrackSpeedSlicePoint( new DateTime( nextTimestampMs * TimeSpan.FromMilliseconds( 1 ).Ticks ), nextSpeedKmh, nextIsOpened );
					points.Add( nextPoint );
					previousTimestampMs = nextTimestampMs;
				}
			}
			return points;
		}

		private static List<TrackSpeedSlicePoint> ReadOrdinary( OlapReader reader, SliceTimestamp slicetimeStamp, int count ) {
			var points = new List<TrackSpeedSlicePoint>( count );
			for(var i = 0; i < count; i++) {
				// Ordinary points store their time as an offset from the slice timestamp, which is
				// added back here.
				var timestampUtc = slicetimeStamp + reader.ReadSliceTimeOffset();
				var value = reader.ReadDouble();
				var isOpenned = reader.ReadBoolean();
				var point = new TrackSpeedSlicePoint( timestampUtc, value, isOpenned );
				points.Add( point );
			}
			return points;
		}
	}
}
