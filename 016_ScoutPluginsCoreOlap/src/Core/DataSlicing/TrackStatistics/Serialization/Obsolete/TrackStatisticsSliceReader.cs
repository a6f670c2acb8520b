/*
 * Decodes track statistics slices in format versions 0 to 3 from an OlapReader. Read takes the
 * version byte, an optional lead-in period with absolute times, then a counted list of periods
 * whose range ends are offsets from the slice timestamp. Each period's type decides which fields
 * follow, read by ReadPeriodData for versions below 3 or ReadPeriodDataV3 for version 3. A nested
 * builder collects the fields as they arrive, and Build turns them into TrackStatisticsSlicePeriod
 * values. Period ranges are chained, with each period's range starting where the previous one
 * ended.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics.Serialization.Obsolete {
	public class TrackStatisticsSliceReader {

		public TrackStatisticsSlice Read( OlapReader reader, SliceTimestamp sliceTimestamp ) {
			if(reader == null) return null;
			var version = reader.ReadByte();
			// Any version above 3 throws; versions 2 and 3 also carry a maximum speed for parking
			// periods.
			if(version > 3) throw new SerializationException();
			var withPeriodMaximumSpeed = version >= 2;

			TrackStatisticsSlicePeriodBuilder lastAheadPeriod = null;
			var lastAheadPeriodIsOpen = reader.ReadBoolean();
			// The lead-in period is stored with absolute begin time and range rather than offsets.
			if(lastAheadPeriodIsOpen) {
				var aheadBeginTimeUtc = reader.ReadDateTime();
				var aheadRangeBeginUtc = reader.ReadDateTime();
				var aheadRangeEndUtc = reader.ReadDateTime();
				var aheadPeriodType = (TrackPeriodOlapType)reader.ReadByte();
				var aheadIsMacro = reader.ReadBoolean();
				lastAheadPeriod = new TrackStatisticsSlicePeriodBuilder(
					aheadPeriodType,
					aheadIsMacro,
					aheadBeginTimeUtc,
					new DateTimeRange( aheadRangeBeginUtc, aheadRangeEndUtc ));
			}
			// Since versions above 3 already threw, exactly one of these branches runs.
			if(lastAheadPeriod != null) {
				if( version < 3 )
					ReadPeriodData( reader, lastAheadPeriod, withPeriodMaximumSpeed );
				else if( version == 3 )
					ReadPeriodDataV3( reader, lastAheadPeriod, withPeriodMaximumSpeed );
			}

			// The length prefix sizes the array; a length of 0 gives an empty period list.
			var periods = new TrackStatisticsSlicePeriod[reader.ReadLength()];
			for(var i = 0; i < periods.Length; i++) {
				System.DateTime beginUtc, endUtc;
				// For the first period the stored DateTime becomes the begin time, and the range
				// starts at the later of it and the slice range begin. For example, a stored 08:00
				// in a slice starting at 09:00 gives a range starting at 09:00.
				if(i == 0) {
					endUtc = reader.ReadDateTime();
					beginUtc = endUtc > sliceTimestamp.Range.Begin ? endUtc : sliceTimestamp.Range.Begin;
				} else {
					// Later periods have no stored begin; both the begin time and the range start
					// are the previous period's range end.
					beginUtc = periods[i - 1].PartRangeUtc.End;
					endUtc = beginUtc;
				}

				// The stored offset from the slice timestamp gives the range end.
				var beginTimeUtc = sliceTimestamp + reader.ReadSliceTimeOffset();

				// The variable endUtc is passed as the builder's begin time, and the range runs
				// from beginUtc to the decoded offset time.
				var period = new TrackStatisticsSlicePeriodBuilder(
						(TrackPeriodOlapType)reader.ReadByte(),
						reader.ReadBoolean(),
						endUtc,
						new DateTimeRange( beginUtc, beginTimeUtc ));
				if(version < 3)
					ReadPeriodData( reader, period, withPeriodMaximumSpeed );
				else if(version == 3)
					ReadPeriodDataV3( reader, period, withPeriodMaximumSpeed );
				// Building here makes this period's range end available to the next iteration.
				periods[i] = period.Build();
			}

			// The initial period stays null when its presence flag was false.
			return new TrackStatisticsSlice( lastAheadPeriod != null ? lastAheadPeriod.Build() : null, periods );
		}

		/// <summary>
		/// Reads the type-specific fields of versions 0 to 2. Movement reads mileage, average and
		/// maximum speed and three durations; Break reads mileage and average speed; Parking reads
		/// an optional maximum speed, three durations and an optional location block. Other types
		/// read nothing and keep builder defaults.
		/// </summary>
		private static void ReadPeriodData( OlapReader reader, TrackStatisticsSlicePeriodBuilder period, bool hasPeriodMaximumSpeed ) {
			if(period.PeriodType == TrackPeriodOlapType.Movement) {
				period.MileageKm = reader.ReadDouble();
				period.AverageSpeedKmh = reader.ReadDouble();
				period.MaximumSpeedKmh = reader.ReadDouble();
				// Durations are stored as slice time offsets and rebuilt as TimeSpans from their
				// millisecond totals.
				period.MotorOnDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.MotorIdleDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.WorkloadDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
			}
			if(period.PeriodType == TrackPeriodOlapType.Break) {
				period.MileageKm = reader.ReadDouble();
				period.AverageSpeedKmh = reader.ReadDouble();
			}
			if(period.PeriodType == TrackPeriodOlapType.Parking) {
				// Only versions 2 and 3 store this field; older parking periods keep a maximum
				// speed of 0.
				if( hasPeriodMaximumSpeed ) {
					period.MaximumSpeedKmh = reader.ReadDouble();
				}
				period.MotorOnDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.MotorIdleDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.WorkloadDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);

				// Location flag: when false, FirstLocation, Address and Geofences all stay null.
				if(reader.ReadBoolean()) {
					var firstLat = reader.ReadDouble();
					var firstLng = reader.ReadDouble();
					period.FirstLocation = new Location( firstLat, firstLng );

					var addressType = (GeocodingOlapAddressType)reader.ReadByte();
					// A NotDefined address type means no text follows and Address stays null.
					if(addressType != GeocodingOlapAddressType.NotDefined) {
						var addressText = reader.ReadString();
						// This layout stores no address distance, so 0 is used.
						period.Address = new GeocodingOlapAddress( addressType, addressText, 0d );
					}

					// Geofences are a length prefix followed by an id and a name for each entry.
					var geofences = new TrackStatisticsSliceGeofence[reader.ReadLength()];
					for(var i = 0; i < geofences.Length; i++) {
						var id = reader.ReadInt32();
						var name = reader.ReadString();
						var geofence = new TrackStatisticsSliceGeofence( id, name );
						geofences[i] = geofence;
					}
					period.Geofences = geofences;
				}
			}
		}

		/// <summary>
		/// Same layout as ReadPeriodData except that a defined address also carries a distance
		/// after its text.
		/// </summary>
		private static void ReadPeriodDataV3( OlapReader reader, TrackStatisticsSlicePeriodBuilder period, bool hasPeriodMaximumSpeed ) {
			if(period.PeriodType == TrackPeriodOlapType.Movement) {
				period.MileageKm = reader.ReadDouble();
				period.AverageSpeedKmh = reader.ReadDouble();
				period.MaximumSpeedKmh = reader.ReadDouble();
				period.MotorOnDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.MotorIdleDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.WorkloadDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
			}
			if(period.PeriodType == TrackPeriodOlapType.Break) {
				period.MileageKm = reader.ReadDouble();
				period.AverageSpeedKmh = reader.ReadDouble();
			}
			if(period.PeriodType == TrackPeriodOlapType.Parking) {
				if(hasPeriodMaximumSpeed) {
					period.MaximumSpeedKmh = reader.ReadDouble();
				}
				period.MotorOnDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.MotorIdleDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
				period.WorkloadDuration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);

				if(reader.ReadBoolean()) {
					var firstLat = reader.ReadDouble();
					var firstLng = reader.ReadDouble();
					period.FirstLocation = new Location( firstLat, firstLng );

					var addressType = (GeocodingOlapAddressType)reader.ReadByte();
					if(addressType != GeocodingOlapAddressType.NotDefined) {
						var addressText = reader.ReadString();
						// The distance is read only for a defined address type, right after the
						// text.
						var distance = reader.ReadDouble();
						period.Address = new GeocodingOlapAddress( addressType, addressText, distance );
					}

					var geofences = new TrackStatisticsSliceGeofence[reader.ReadLength()];
					for( var i = 0; i < geofences.Length; i++ ) {
						var id = reader.ReadInt32();
						var name = reader.ReadString();
						var geofence = new TrackStatisticsSliceGeofence( id, name );
						geofences[i] = geofence;
					}
					period.Geofences = geofences;
				}
			}
		}

		/// <summary>
		/// Mutable holder for one period while it is read: the readonly fields come from the period
		/// header, and the rest are filled by the type-specific readers. Fields a type does not
		/// store keep their defaults of 0, a zero TimeSpan or null.
		/// </summary>
		private class TrackStatisticsSlicePeriodBuilder {
			public readonly System.DateTime BeginTimeUtc;
			public readonly DateTimeRange PartRangeUtc;
			public readonly TrackPeriodOlapType PeriodType;
			public readonly Boolean IsMacro;
			public Double MileageKm;
			public Double AverageSpeedKmh;
			public Double MaximumSpeedKmh;
			public TimeSpan MotorOnDuration;
			public TimeSpan MotorIdleDuration;
			public TimeSpan WorkloadDuration;
			public Location? FirstLocation;
			public GeocodingOlapAddress? Address;
			public IReadOnlyList<TrackStatisticsSliceGeofence> Geofences;

			public TrackStatisticsSlicePeriodBuilder( TrackPeriodOlapType periodType, Boolean isMacro, System.DateTime beginTimeUtc, DateTimeRange partRangeUtc ) {
				this.PeriodType = periodType;
				this.BeginTimeUtc = beginTimeUtc;
				this.PartRangeUtc = partRangeUtc;
				this.IsMacro = isMacro;
			}

			/// <summary>
			/// Copies the current field values into a new TrackStatisticsSlicePeriod, in
			/// constructor order.
			/// </summary>
			public TrackStatisticsSlicePeriod Build() {
				return new TrackStatisticsSlicePeriod(
						this.BeginTimeUtc,
						this.PartRangeUtc,
						this.PeriodType,
						this.IsMacro,
						this.MileageKm,
						this.AverageSpeedKmh,
						this.MaximumSpeedKmh,
						this.MotorOnDuration,
						this.MotorIdleDuration,
						this.WorkloadDuration,
						this.FirstLocation,
						this.Address,
						this.Geofences );
			}
		}
	}
}
