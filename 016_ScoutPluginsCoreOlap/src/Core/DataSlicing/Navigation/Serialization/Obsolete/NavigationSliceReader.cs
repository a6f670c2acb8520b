/*
 * Reads a navigation slice stored in the version-1 layout that the obsolete NavigationSliceWriter
 * produces. The stream starts with a version byte that must be 1. An optional initial point
 * follows, carrying an absolute timestamp. Then comes a length-prefixed list of points whose
 * timestamps are offsets from the slice timestamp. ReadNavigation decodes each point's record: a
 * system-type byte, a presence flag before each of location, satellites count, angle, altitude and
 * speed, and then a nullable boolean for hardware validation.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Obsolete
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Scout.Infrastructure.Geo;
	using Scout.Plugins.Core.Olap.DataSlicing;
	using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

	internal class NavigationSliceReader
	{
		public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
		{
			// A null reader gives a null slice instead of an exception, so callers must handle
			// null.
			if (reader == null) { return null; }

			return ReadNavigationSlice(reader, sliceTimestamp);
		}

		private static NavigationSlice ReadNavigationSlice(OlapReader reader, SliceTimestamp sliceTimestamp)
		{
			// Any other version byte stops the read before any point data is consumed.
			if (reader.ReadByte() != 1)
			{
				throw new SerializationException();
			}

			NavigationSlicePoint? initialPoint = null;
			
			if (reader.ReadBoolean())
			{
				var pointTimestampUtc = reader.ReadDateTime();
				var navigation = ReadNavigation(reader);

				initialPoint = new NavigationSlicePoint(pointTimestampUtc, navigation);
			}
			
			var length = reader.ReadLength();
			
			var points = new List<NavigationSlicePoint>(length);

			for (var i = 0; i < length; i++)
			{
				
				// Only the listed points store offsets. Adding each offset back to the slice
				// timestamp reverses the writer's subtraction, while the initial point was read as
				// an absolute date.
				var timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
				var navigation = ReadNavigation(reader);

				var point = new NavigationSlicePoint(timestampUtc, navigation);

				points.Add(point);
			}


			return new NavigationSlice(initialPoint, points);
		}

		private static Navigation ReadNavigation(OlapReader reader)
		{
			var navigationSystemType = reader.ReadByte();
			
			// C# evaluates arguments left to right, so the first double read becomes the first
			// constructor argument. The writer puts latitude before longitude.
			var location = reader.ReadBoolean() ? new Location(reader.ReadDouble(), reader.ReadDouble()) : (Location?)null;
			var satellitesCount = reader.ReadBoolean() ? reader.ReadByte() : (byte?)null;
			var angle = reader.ReadBoolean() ? reader.ReadInt16() : (short?)null;
			var altitudeM = reader.ReadBoolean() ? reader.ReadDouble() : (double?)null;
			var speedKmh = reader.ReadBoolean() ? reader.ReadDouble() : (double?)null;
			var hardwareValidation = reader.ReadNullableBoolean();

			// The stream order fixes the read order, while the constructor takes satellites count
			// before location and altitude before angle.
			return new Navigation((NavigationSystemType)navigationSystemType, satellitesCount, location, altitudeM, angle, speedKmh, hardwareValidation);
		}
	}
}
