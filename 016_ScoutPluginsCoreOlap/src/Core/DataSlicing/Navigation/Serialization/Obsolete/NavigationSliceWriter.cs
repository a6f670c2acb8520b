/*
 * Writes a navigation slice in the version-1 layout that the obsolete NavigationSliceReader reads
 * back. It writes the version byte, a flag and an absolute timestamp for the optional initial
 * point, and then a length-prefixed list of points stored as offsets from the slice timestamp.
 * WriteNavigation puts a presence flag before each optional field, so the reader knows whether a
 * value follows.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Obsolete
{
	using Scout.Infrastructure.Geo;
	using Scout.Plugins.Core.Olap.DataSlicing;
	using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

	internal class NavigationSliceWriter
	{
		private const byte Version = 1;

		public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, NavigationSlice slice)
		{
			if (writer == null) { return; }

			// A null slice still produces a readable record. It gives version byte 1, a false
			// initial-point flag and a length of 0.
			slice = slice ?? new NavigationSlice(null, new NavigationSlicePoint[] { });

			writer.WriteByte(Version);

			writer.WriteBoolean(slice.InitialPoint != null);

			if (slice.InitialPoint != null)
			{
				writer.WriteDateTime(slice.InitialPoint.Value.TimestampUtc);
				WriteNavigation(writer, slice.InitialPoint.Value.Navigation);
			}

			// A null Points list is written the same as an empty one. The reader then gets a
			// length of 0 and skips its loop.
			if (slice.Points == null || slice.Points.Count == 0)
			{
				writer.WriteLength(0);
				return;
			}

			writer.WriteLength(slice.Points.Count);

			foreach (var point in slice.Points)
			{
				// The reader adds this difference back to the slice timestamp. A point 90 seconds
				// after the slice timestamp is therefore stored as a 90-second offset.
				writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
				WriteNavigation(writer, point.Navigation);
			}
		}

		private static void WriteNavigation(OlapWriter writer, Navigation navigation)
		{
			writer.WriteByte((byte)navigation.NavigationSystemType);

			writer.WriteBoolean(navigation.Location.HasValue);

			if (navigation.Location.HasValue)
			{
				writer.WriteDouble(navigation.Location.Value.Latitude);
				writer.WriteDouble(navigation.Location.Value.Longitude);
			}

			writer.WriteBoolean(navigation.SatellitesCount != null);

			if (navigation.SatellitesCount != null)
			{
				// Satellites count is written as one byte and angle as an Int16, the same widths
				// the reader expects.
				writer.WriteByte(navigation.SatellitesCount.Value);
			}

			writer.WriteBoolean(navigation.Angle != null);

			if (navigation.Angle != null)
			{
				writer.WriteInt16(navigation.Angle.Value);
			}

			writer.WriteBoolean(navigation.AltitudeM != null);

			if (navigation.AltitudeM != null)
			{
				writer.WriteDouble(navigation.AltitudeM.Value);
			}

			writer.WriteBoolean(navigation.SpeedKmh != null);

			if (navigation.SpeedKmh != null)
			{
				writer.WriteDouble(navigation.SpeedKmh.Value);
			}

			writer.WriteNullableBoolean(navigation.HardwareValidation);
		}
	}
}
