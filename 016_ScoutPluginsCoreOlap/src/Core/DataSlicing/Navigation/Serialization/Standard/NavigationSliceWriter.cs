/*
 * Writes navigation slices in the standard format. After a version byte and an optional initial
 * point, the point count decides the layout of the rest. Fewer than five points use WriteOrdinary:
 * each point is a slice-time offset plus a full WriteNavigation record. Five or more go through
 * CreateBoundsInfo, which scans every point for the min and max change between consecutive
 * timestamps, latitudes, longitudes and altitudes, the min and max of satellites count and speed,
 * and whether system type and hardware validation stay constant. WriteBoundsInfo then writes that
 * block, and WriteAdaptive encodes each point against it. A reader must therefore take the count
 * before it can tell which layout follows.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Standard
{
	using System;
	using System.Collections.Generic;
	using Scout.Infrastructure.Geo;
	using Scout.Plugins.Core.Olap.Core.DataValidation;
	using Scout.Plugins.Core.Olap.DataSlicing;
	using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

	internal class NavigationSliceWriter
	{
		private const byte Version = 1;

		/// <summary>
		/// With 4 points the ordinary layout is used, and with 5 the bounds block plus adaptive
		/// points. Below this count, the bounds block would cost more than the deltas save.
		/// </summary>
		private const int AdaptiveWriteMinPointsRequiered = 5;

		public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, NavigationSlice slice)
		{
			// This differs from the obsolete writer: a null slice writes nothing at all, not even
			// the version byte.
			if (writer == null || slice == null) { return; }

			writer.WriteByte(Version);

			// The initial point is written in full with an absolute timestamp in both layouts, so
			// it takes no part in the bounds or deltas.
			writer.WriteBoolean(slice.InitialPoint.HasValue);

			if (slice.InitialPoint.HasValue)
			{
				writer.WriteDateTime(slice.InitialPoint.Value.TimestampUtc);
				WriteNavigation(writer, slice.InitialPoint.Value.Navigation);
			}

			if (slice.Points == null || slice.Points.Count == 0)
			{
				// An empty list returns right after the zero count, so no bounds block is written
				// for it.
				writer.WriteCount(0);

				return;
			}

			writer.WriteCount(slice.Points.Count);

			if (slice.Points.Count >= AdaptiveWriteMinPointsRequiered)
			{
				var boundsInfo = CreateBoundsInfo(slice.Points);
				WriteBoundsInfo(writer, boundsInfo);
				WriteAdaptive(writer, boundsInfo, slice.Points);
			}
			else
			{
				WriteOrdinary(writer, sliceTimestamp, slice.Points);
			}
		}

		/// <summary>
		/// This writes the initial point and every ordinary point. Satellites count and angle are
		/// widened to Int32 here, and location goes through WriteLocation.
		/// </summary>
		private static void WriteNavigation(OlapWriter writer, Navigation navigation)
		{
			writer.WriteByte((byte)navigation.NavigationSystemType);

			writer.WriteBoolean(navigation.Location.HasValue);

			if (navigation.Location.HasValue)
			{
				writer.WriteLocation(navigation.Location.Value);
			}

			writer.WriteBoolean(navigation.SatellitesCount.HasValue);

			if (navigation.SatellitesCount.HasValue)
			{
				writer.WriteInt32(navigation.SatellitesCount.Value);
			}

			writer.WriteBoolean(navigation.Angle.HasValue);

			if (navigation.Angle.HasValue)
			{
				writer.WriteInt32(navigation.Angle.Value);
			}

			writer.WriteBoolean(navigation.AltitudeM.HasValue);

			if (navigation.AltitudeM.HasValue)
			{
				writer.WriteDouble(navigation.AltitudeM.Value);
			}

			writer.WriteBoolean(navigation.SpeedKmh.HasValue);

			if (navigation.SpeedKmh.HasValue)
			{
				writer.WriteDouble(navigation.SpeedKmh.Value);
			}

			writer.WriteNullableBoolean(navigation.HardwareValidation);
		}

		/// <summary>
		/// Changes are measured only between consecutive present values. A point that lacks a field
		/// is skipped, and the next present value is compared with the last present one. Altitudes
		/// 100, null, 103, 101 give changes +3 and -2, so the min is -2 and the max is 3.
		/// Satellites count and speed get plain min and max values, not changes. A field with too
		/// few present values falls back to 0 in the result.
		/// </summary>
		private static NavigationSliceBoundsInfo CreateBoundsInfo(IReadOnlyList<NavigationSlicePoint> points)
		{
			long? timestampMinChangeMs = null;
			long? timestampMaxChangeMs = null;
			double? latitudeMinChange = null;
			double? latitudeMaxChange = null;
			double? longitudeMinChange = null;
			double? longitudeMaxChange = null;
			double? altitudeMinChange = null;
			double? altitudeMaxChange = null;
			int? satellitesCountMin = null;
			int? satellitesCountMax = null;
			double? speedMinKmh = null;
			double? speedMaxKmh = null;

			// Both flags start true, and the first point's values serve as the reference that
			// every point is compared against.
			bool navigationSystemTypeIsConstant = true;
			bool hardwareValidationIsConstant = true;

			NavigationSystemType? navigationSystemType = null;
			bool? hardwareValidation = null;

			// Write only calls this with five or more points, but the guard keeps an empty list
			// from throwing at the index access.
			if (points.Count > 0)
			{
				hardwareValidation = points[0].Navigation.HardwareValidation;
				navigationSystemType = points[0].Navigation.NavigationSystemType;
			}

			long? previousPointTimestampTicks = null;
			double? previousLongitude = null;
			double? previousLatitude = null;
			double? previousAltitude = null;

			foreach (var point in points)
			{
				// The first point only seeds the previous timestamp. Changes start from the second
				// point, so n points yield n-1 timestamp changes.
				if (!previousPointTimestampTicks.HasValue)
				{
					previousPointTimestampTicks = point.TimestampUtc.Ticks;
				}
				else
				{
					// Despite the Ms names, these hold tick differences between whole-millisecond
					// timestamps until the division after the loop. Example: a 1.5 s step is
					// 15,000,000 ticks, which becomes 1,500 ms.
					var timestampChange = (point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousPointTimestampTicks / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond;

					if (timestampMinChangeMs == null || timestampMinChangeMs > timestampChange) { timestampMinChangeMs = timestampChange; }
					if (timestampMaxChangeMs == null || timestampMaxChangeMs < timestampChange) { timestampMaxChangeMs = timestampChange; }

					previousPointTimestampTicks = point.TimestampUtc.Ticks;
				}

				// Latitude and longitude are tracked only for points that have a location, so the
				// two change ranges always come from the same pairs of points.
				if (point.Navigation.Location != null)
				{
					var location = point.Navigation.Location.Value;

					if (previousLongitude == null)
					{
						previousLongitude = location.Longitude;
					}
					else
					{
						var change = location.Longitude - previousLongitude.Value;

						if (longitudeMinChange == null || change < longitudeMinChange) { longitudeMinChange = change; }
						if (longitudeMaxChange == null || change > longitudeMaxChange) { longitudeMaxChange = change; }

						previousLongitude = location.Longitude;
					}

					if (previousLatitude == null)
					{
						previousLatitude = location.Latitude;
					}
					else
					{
						var change = location.Latitude - previousLatitude.Value;

						if (latitudeMinChange == null || change < latitudeMinChange) { latitudeMinChange = change; }
						if (latitudeMaxChange == null || change > latitudeMaxChange) { latitudeMaxChange = change; }

						previousLatitude = location.Latitude;
					}
				}

				if (point.Navigation.AltitudeM != null)
				{
					var altitude = point.Navigation.AltitudeM.Value;

					if (previousAltitude == null)
					{
						previousAltitude = altitude;
					}
					else
					{
						var altitudeChange = altitude - previousAltitude.Value;

						if (altitudeMinChange == null || altitudeChange < altitudeMinChange) { altitudeMinChange = altitudeChange; }
						if (altitudeMaxChange == null || altitudeChange > altitudeMaxChange) { altitudeMaxChange = altitudeChange; }

						previousAltitude = altitude;
					}
				}

				if (point.Navigation.SatellitesCount != null)
				{
					var satellitesCount = point.Navigation.SatellitesCount.Value;

					if (satellitesCountMin == null || satellitesCount < satellitesCountMin) { satellitesCountMin = satellitesCount; }
					if (satellitesCountMax == null || satellitesCount > satellitesCountMax) { satellitesCountMax = satellitesCount; }
				}

				if (point.Navigation.SpeedKmh != null)
				{
					var speedKmh = point.Navigation.SpeedKmh.Value;

					if (speedMinKmh == null || speedKmh < speedMinKmh) { speedMinKmh = speedKmh; }
					if (speedMaxKmh == null || speedKmh > speedMaxKmh) { speedMaxKmh = speedKmh; }
				}

				// The comparison is between nullable values. If the first point has a null
				// HardwareValidation and a later point has true, the flag turns false.
				if (point.Navigation.NavigationSystemType != navigationSystemType) { navigationSystemTypeIsConstant = false; }
				if (point.Navigation.HardwareValidation != hardwareValidation) { hardwareValidationIsConstant = false; }
			}

			// Converting after the loop keeps the comparisons in ticks. The differences are
			// whole milliseconds, so this division is exact.
			timestampMinChangeMs /= TimeSpan.TicksPerMillisecond;
			timestampMaxChangeMs /= TimeSpan.TicksPerMillisecond;

			// When a value varies, the reference is dropped so the bounds info does not carry a
			// misleading single value.
			if (!navigationSystemTypeIsConstant) { navigationSystemType = null; }
			if (!hardwareValidationIsConstant) { hardwareValidation = null; }

			// A field that never got a value becomes 0 here. If no point has a speed, both speed
			// bounds are 0.
			var boundsInfo = new NavigationSliceBoundsInfo
			{
				TimestampMinChangeMs = timestampMinChangeMs ?? 0,
				TimestampMaxChangeMs = timestampMaxChangeMs ?? 0,

				LatitudeMinChange = latitudeMinChange ?? 0,
				LatitudeMaxChange = latitudeMaxChange ?? 0,
				LongitudeMinChange = longitudeMinChange ?? 0,
				LongitudeMaxChange = longitudeMaxChange ?? 0,
				AltitudeMinChange = altitudeMinChange ?? 0,
				AltitudeMaxChange = altitudeMaxChange ?? 0,
				SatellitesCountMin = satellitesCountMin ?? 0,
				SatellitesCountMax = satellitesCountMax ?? 0,
				SpeedMinKmh = speedMinKmh ?? 0,
				SpeedMaxKmh = speedMaxKmh ?? 0,

				NavigationSystemTypeIsConstant = navigationSystemTypeIsConstant,
				HardwareValidationIsConstant = hardwareValidationIsConstant
			};

			// When every point shares a null HardwareValidation, the property is not assigned and
			// keeps its default, while HardwareValidationIsConstant is still true.
			if (navigationSystemType != null) { boundsInfo.NavigationSystemType = navigationSystemType.Value; }
			if (hardwareValidation != null) { boundsInfo.HardwareValidation = hardwareValidation.Value; }

			return boundsInfo;
		}

		/// <summary>
		/// A reader depends on this fixed order: twelve numeric bound values, then each constancy
		/// flag, followed by its value only when the flag is true.
		/// </summary>
		private static void WriteBoundsInfo(OlapWriter writer, NavigationSliceBoundsInfo boundsInfo)
		{
			writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
			writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
			writer.WriteDouble(boundsInfo.LatitudeMinChange);
			writer.WriteDouble(boundsInfo.LatitudeMaxChange);
			writer.WriteDouble(boundsInfo.LongitudeMinChange);
			writer.WriteDouble(boundsInfo.LongitudeMaxChange);
			writer.WriteDouble(boundsInfo.AltitudeMinChange);
			writer.WriteDouble(boundsInfo.AltitudeMaxChange);
			writer.WriteInt32(boundsInfo.SatellitesCountMin);
			writer.WriteInt32(boundsInfo.SatellitesCountMax);
			writer.WriteDouble(boundsInfo.SpeedMinKmh);
			writer.WriteDouble(boundsInfo.SpeedMaxKmh);

			writer.WriteBoolean(boundsInfo.NavigationSystemTypeIsConstant);
			if (boundsInfo.NavigationSystemTypeIsConstant) { writer.WriteByte((byte)boundsInfo.NavigationSystemType); }

			writer.WriteBoolean(boundsInfo.HardwareValidationIsConstant);
			if (boundsInfo.HardwareValidationIsConstant) { writer.WriteNullableBoolean(boundsInfo.HardwareValidation); }
		}

		/// <summary>
		/// Each point carries its timestamp, then system type and hardware validation only if they
		/// vary. After that come flagged location, altitude, satellites count, speed and angle.
		/// Angle comes last and is an Int16, which differs from the order and widths in
		/// WriteNavigation.
		/// </summary>
		private static void WriteAdaptive(OlapWriter writer, NavigationSliceBoundsInfo boundsInfo, IReadOnlyList<NavigationSlicePoint> points)
		{
			bool isFirstPoint = true;
			long previousTimestampMs = 0;
			// The bounds objects are built once from the scan's min and max values and handed to
			// the writer overloads with each delta or value.
			CoreValidationIntegerValueBounds timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

			// Location and altitude have their own first flags. The first point that actually has
			// a location is written in absolute form even when it is not the first point, which
			// matches how CreateBoundsInfo seeds its previous values.
			bool isFirstLocation = true;
			double previousLatitude = 0;
			double previousLongitude = 0;
			CoreValidationRealValueBounds latitudeChangeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMinChange, boundsInfo.LatitudeMaxChange);
			CoreValidationRealValueBounds longitudeChangeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMinChange, boundsInfo.LongitudeMaxChange);

			bool isFirstAltitude = true;
			double previousAltitude = 0;
			CoreValidationRealValueBounds altitudeChangeBounds = new CoreValidationRealValueBounds(boundsInfo.AltitudeMinChange, boundsInfo.AltitudeMaxChange);

			CoreValidationIntegerValueBounds satellitesCountBounds = new CoreValidationIntegerValueBounds(boundsInfo.SatellitesCountMin, boundsInfo.SatellitesCountMax);
			CoreValidationRealValueBounds speedBounds = new CoreValidationRealValueBounds(boundsInfo.SpeedMinKmh, boundsInfo.SpeedMaxKmh);

			foreach (var point in points)
			{
				if (isFirstPoint)
				{
					writer.WriteDateTime(point.TimestampUtc);
					isFirstPoint = false;
				}
				else
				{
					// The delta is computed on truncated milliseconds, not raw ticks. Its range
					// falls inside the bounds, which were computed from truncated milliseconds too.
					writer.WriteInt64((point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond) - previousTimestampMs, timestampBounds);
				}

				// The previous timestamp is updated for every point, so each delta covers exactly
				// one step, as in the bounds scan.
				previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

				if (!boundsInfo.NavigationSystemTypeIsConstant) { writer.WriteByte((byte)point.Navigation.NavigationSystemType); }

				if (!boundsInfo.HardwareValidationIsConstant) { writer.WriteNullableBoolean(point.Navigation.HardwareValidation); }

				writer.WriteBoolean(point.Navigation.Location != null);

				if (point.Navigation.Location != null)
				{
					var location = point.Navigation.Location.Value;

					if (isFirstLocation)
					{
						writer.WriteDouble(location.Latitude);
						writer.WriteDouble(location.Longitude);
						isFirstLocation = false;
					}
					else
					{
						// These are differences from the last point that had a location, the same
						// pairing CreateBoundsInfo used, so they fall inside the change ranges it
						// found.
						writer.WriteDouble(location.Latitude - previousLatitude, latitudeChangeBounds, CoreValdiationSliceDataBounds.LongitudeChangePlacesCount);
						writer.WriteDouble(location.Longitude - previousLongitude, longitudeChangeBounds, CoreValdiationSliceDataBounds.LongitudeChangePlacesCount);
					}

					previousLatitude = location.Latitude;
					previousLongitude = location.Longitude;
				}

				writer.WriteBoolean(point.Navigation.AltitudeM != null);

				if (point.Navigation.AltitudeM != null)
				{
					var altitude = point.Navigation.AltitudeM.Value;

					if (isFirstAltitude)
					{
						writer.WriteDouble(altitude);
						isFirstAltitude = false;
					}
					else
					{
						// The altitude delta is measured from the last present altitude. In the
						// 100, null, 103 example, +3 is written for the third point.
						writer.WriteDouble(altitude - previousAltitude, altitudeChangeBounds, CoreValdiationSliceDataBounds.AltitudePlacesCount);
					}

					previousAltitude = altitude;
				}

				writer.WriteBoolean(point.Navigation.SatellitesCount != null);

				if (point.Navigation.SatellitesCount != null)
				{
					// Satellites count is written as an absolute value rather than a change, since
					// its bounds hold plain min and max counts.
					writer.WriteByte(point.Navigation.SatellitesCount.Value, satellitesCountBounds);
				}

				writer.WriteBoolean(point.Navigation.SpeedKmh != null);

				if (point.Navigation.SpeedKmh != null)
				{
					writer.WriteDouble(point.Navigation.SpeedKmh.Value, speedBounds, CoreValdiationSliceDataBounds.SpeedPlacesCount);
				}

				writer.WriteBoolean(point.Navigation.Angle != null);

				if (point.Navigation.Angle != null)
				{
					writer.WriteInt16(point.Navigation.Angle.Value);
				}
			}
		}

		/// <summary>
		/// Used only for fewer than five points. Each point stores its offset from the slice
		/// timestamp and a full navigation record with no bounds.
		/// </summary>
		private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<NavigationSlicePoint> points)
		{
			foreach (var point in points)
			{
				writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
				WriteNavigation(writer, point.Navigation);
			}
		}
	}
}
