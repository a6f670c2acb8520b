/*
 * Checks slice-data values against limits and records every failure as a SliceValidationErrorInfo
 * in a list the caller supplies; nothing is thrown or returned. Public checks that take a bounds
 * struct pass its Min and Max down to nullable min/max overloads. Those overloads call typed Error
 * overloads, which turn values and limits into text and pass them to a single method that builds
 * and appends the record. Composite checks (period, sliced parts, location, navigation) build
 * dotted names such as "X.PartBegin" and run several simpler checks, so one input can add several
 * records. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization;

namespace Scout.Plugins.Core.Olap.Core.DataValidation
{
	internal static class CoreValidationHelper
	{
		/// <summary>
		/// Records a NotDefined error, with no value or bounds, when the reference is null. Any
		/// non-null value passes, whatever its content.
		/// </summary>
		public static void AssertNullReference(string dataName, object value, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			if( value == null )
				Error(errors, dataName, null, SliceValidationErrorType.NotDefined, null, null, null, description);
		}

		/// <summary>
		/// Zero passes. The error carries the literal "0" as its minimum and no value, unlike the
		/// bounded checks, which report the offending number.
		/// </summary>
		public static void AssertNotNegative(string dataName, int value, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			if( value < 0 )
				Error(errors, dataName, null, SliceValidationErrorType.ValueLessMin, "0", null, null, description);
		}

		public static void AssertNotNegative(string dataName, double value, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			if( value < 0.0 )
				Error(errors, dataName, null, SliceValidationErrorType.ValueLessMin, "0", null, null, description);
		}

		/// <summary>
		/// Passes both limits of the pair, so both sides are checked.
		/// </summary>
		public static void AssertDouble( string dataName, double dataValue, CoreValidationRealValueBounds bounds, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null )
		{
			AssertDouble(dataName, dataValue, bounds.Min, bounds.Max, errors, timestamp, description);
		}

		/// <summary>
		/// Either limit may be null to leave that side open. The two checks are independent, so a
		/// min greater than max can add two records for one value. NaN compares false both ways and
		/// adds nothing.
		/// </summary>
		public static void AssertDouble( string dataName, double dataValue, double? min, double? max, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null )
		{
			if( min.HasValue && dataValue < min.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueLessMin, min, max, timestamp, description );
			if( max.HasValue && dataValue > max.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueGreaterMax, min, max, timestamp, description );
		}

		public static void AssertInteger(string dataName, int dataValue, CoreValidationIntegerValueBounds bounds, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null)
		{
			AssertInteger(dataName, dataValue, bounds.Min, bounds.Max, errors, timestamp, description);
		}

		/// <summary>
		/// Takes long so that int callers share this path; the integer bounds arrive as nullable
		/// longs. Example: an Angle of 361 against 0..360 adds one ValueGreaterMax record with the
		/// strings "361", "0" and "360".
		/// </summary>
		public static void AssertInteger( string dataName, long dataValue, long? min, long? max, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null )
		{
			if( min.HasValue && dataValue < min.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueLessMin, min, max, timestamp, description );
			if( max.HasValue && dataValue > max.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueGreaterMax, min, max, timestamp, description );
		}

		public static void AssertTimeSpan(string dataName, TimeSpan dataValue, CoreValidationTimeSpanValueBounds bounds, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null)
		{
			AssertTimeSpan(dataName, dataValue, bounds.Min, bounds.Max, errors, timestamp, description);
		}

		/// <summary>
		/// Uses the same open-ended rule as the numeric checks. TimeSpan comparison is by ticks, so
		/// a negative duration falls below a zero minimum.
		/// </summary>
		public static void AssertTimeSpan( string dataName, TimeSpan dataValue, TimeSpan? min, TimeSpan? max, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null )
		{
			if( min.HasValue && dataValue < min.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueLessMin, min, max, timestamp, description );
			if( max.HasValue && dataValue > max.Value )
				Error( errors, dataName, dataValue, SliceValidationErrorType.ValueGreaterMax, min, max, timestamp, description );
		}

		/// <summary>
		/// Uses the global DateTime range from CoreValdiationSliceDataBounds. The period, slice and
		/// sliced-part checks below all go through here.
		/// </summary>
		public static void AssertDateTime(string dataName, DateTime dateTime, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName, dateTime, CoreValdiationSliceDataBounds.DateTime, errors, description);
		}

		public static void AssertDateTime(string dataName, DateTime dateTime, CoreValidationDateTimeValueBounds bounds, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName, dateTime, bounds.Min, bounds.Max, errors, description);
		}

		/// <summary>
		/// The checked value itself is passed as the timestamp of any error, so date records carry
		/// the date they complain about.
		/// </summary>
		public static void AssertDateTime( string dataName, DateTime dateTime, DateTime? minDate, DateTime? maxDate, IList<SliceValidationErrorInfo> errors, string description = null )
		{
			if( minDate.HasValue && dateTime < minDate )
				Error( errors, dataName, dateTime, SliceValidationErrorType.ValueLessMin, minDate, maxDate, dateTime, description );
			if( maxDate.HasValue && dateTime > maxDate )
				Error( errors, dataName, dateTime, SliceValidationErrorType.ValueGreaterMax, minDate, maxDate, dateTime, description );
		}

		/// <summary>
		/// Begin and End are each checked against the global range first, and then their order is
		/// checked. An inverted period is reported under ".Duration" with the negative length End -
		/// Begin; for example, Begin 10:00 and End 09:30 give -30 minutes against a zero minimum.
		/// Equal Begin and End pass.
		/// </summary>
		public static void AssertPeriod(string dataName, DateTime periodBegin, DateTime periodEnd, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName + ".Begin", periodBegin, errors, description);
			AssertDateTime(dataName + ".End", periodEnd, errors, description);
			if( periodBegin > periodEnd )
				Error( errors, dataName + ".Duration", periodEnd - periodBegin, SliceValidationErrorType.ValueLessMin, TimeSpan.Zero, null, periodBegin, description );
		}

		/// <summary>
		/// One value can add two records here: one from the global range and one from the slice
		/// range. The slice ends are inclusive, so a time exactly at Range.Begin or Range.End
		/// passes.
		/// </summary>
		public static void AssertDateTimeInSlice(string dataName, DateTime dateTime, SliceTimestamp sliceTimestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName, dateTime, errors, description);
			if( dateTime < sliceTimestamp.Range.Begin )
				Error( errors, dataName, dateTime, SliceValidationErrorType.ValueLessMin, sliceTimestamp.Range.Begin, sliceTimestamp.Range.End, dateTime, description );
			if( dateTime > sliceTimestamp.Range.End )
				Error( errors, dataName, dateTime, SliceValidationErrorType.ValueGreaterMax, sliceTimestamp.Range.Begin, sliceTimestamp.Range.End, dateTime, description );
		}

		/// <summary>
		/// Only a later time is rejected. A time equal to Range.Begin passes, and there is no lower
		/// slice limit, so the error records only a max.
		/// </summary>
		public static void AssertDateTimeBeforeSlice( string dataName, DateTime dateTime, SliceTimestamp sliceTimestamp, IList<SliceValidationErrorInfo> errors, string description = null )
		{
			AssertDateTime( dataName, dateTime, errors, description );
			if( dateTime > sliceTimestamp.Range.Begin )
				Error( errors, dataName, dateTime, SliceValidationErrorType.ValueGreaterMax, null, sliceTimestamp.Range.Begin, dateTime, description );
		}

		/// <summary>
		/// Checks the whole period's start against the global range, then validates the part and
		/// its link to the previous part.
		/// </summary>
		public static void AssertSlicedContiguousPeriod(string dataName, DateTime periodBegin, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime( dataName + ".PeriodBegin", periodBegin, errors, description );
			AssertSlicedContiguousPeriod( dataName, partRange, previousRange, errors, description );
		}

		/// <summary>
		/// A part is valid when both ends lie in the global range and its length is within
		/// SliceTimeOffset, zero to one hour. Parts must be checked in order, each passing the
		/// previous part's range; the first part passes null and skips the link check. Contiguous
		/// means the previous End equals this Begin to the tick, so any gap or overlap is
		/// ValueNonSubsequent, reported with the previous End as both min and max.
		/// </summary>
		public static void AssertSlicedContiguousPeriod(string dataName, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime( dataName + ".PartBegin", partRange.Begin, errors, description );
			AssertDateTime( dataName + ".PartEnd", partRange.End, errors, description );
			AssertSliceTimeSpan( dataName + ".PartDuration", partRange.End - partRange.Begin, errors, partRange.Begin, description );
			if( !previousRange.HasValue )
				return;
			if( previousRange.Value.End != partRange.Begin )
				Error( errors, dataName + ".PartBegin", partRange.Begin, SliceValidationErrorType.ValueNonSubsequent, previousRange.Value.End, previousRange.Value.End, partRange.Begin, description );
		}

		public static void AssertSlicedNoncontiguousPeriod(string dataName, DateTime periodBegin, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName + ".PeriodBegin", periodBegin, errors, description);
			AssertSlicedNoncontiguousPeriod(dataName, partRange, previousRange, errors, description);
		}

		/// <summary>
		/// Noncontiguous parts need a strict gap. A part that starts at the same instant its
		/// predecessor ended counts as overlapped, as does any earlier start.
		/// </summary>
		public static void AssertSlicedNoncontiguousPeriod(string dataName, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime( dataName + ".PartBegin", partRange.Begin, errors, description );
			AssertDateTime( dataName + ".PartEnd", partRange.End, errors, description );
			AssertSliceTimeSpan( dataName + ".PartDuration", partRange.End - partRange.Begin, errors, partRange.Begin, description );
			if( !previousRange.HasValue )
				return;
			if( previousRange.Value.End >= partRange.Begin )
				Error( errors, dataName + ".PartBegin", partRange.Begin, SliceValidationErrorType.ValueOverlapped, previousRange.Value.End, null, partRange.Begin, description );
		}

		public static void AssertSlicedPeriod(string dataName, DateTime periodBegin, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime(dataName + ".PeriodBegin", periodBegin, errors, description);
			AssertSlicedPeriod(dataName, partRange, previousRange, errors, description);
		}

		/// <summary>
		/// Unlike the noncontiguous check, touching parts are allowed here. Only a Begin strictly
		/// before the previous End is reported, so both gaps and exact joins pass.
		/// </summary>
		public static void AssertSlicedPeriod(string dataName, DateTimeRange partRange, DateTimeRange? previousRange, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDateTime( dataName + ".PartBegin", partRange.Begin, errors, description );
			AssertDateTime( dataName + ".PartEnd", partRange.End, errors, description );
			AssertSliceTimeSpan( dataName + ".PartDuration", partRange.End - partRange.Begin, errors, partRange.Begin, description );
			if( !previousRange.HasValue )
				return;
			if( previousRange.Value.End > partRange.Begin )
				Error( errors, dataName + ".PartBegin", partRange.Begin, SliceValidationErrorType.ValueOverlapped, previousRange.Value.End, null, partRange.Begin, description );
		}

		/// <summary>
		/// Bounds a duration by SliceTimeOffset, zero to one hour, which is the limit applied to
		/// each sliced part's length.
		/// </summary>
		public static void AssertSliceTimeSpan(string dataName, TimeSpan timeSpan, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null)
		{
			AssertTimeSpan(dataName, timeSpan, CoreValdiationSliceDataBounds.SliceTimeOffset, errors, timestamp, description);
		}

		/// <summary>
		/// Turns the offset into a TimeSpan from its total milliseconds, then checks it against the
		/// same one-hour range.
		/// </summary>
		public static void AssertSliceTimeOffset(string dataName, SliceTimeOffset sliceTimeOffset, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null)
		{
			var timeSpan = TimeSpan.FromMilliseconds( sliceTimeOffset.TotalMilliseconds );
			AssertSliceTimeSpan(dataName, timeSpan, errors, timestamp, description);
		}

		public static void AssertLocation(string dataName, Location location, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDouble(dataName + ".Latitude", location.Latitude, CoreValdiationSliceDataBounds.Latitude, errors, timestamp, description);
			AssertDouble(dataName + ".Longitude", location.Longitude, CoreValdiationSliceDataBounds.Longitude, errors, timestamp, description);
		}

		/// <summary>
		/// Latitude and longitude are always checked, but altitude only when present, so a missing
		/// altitude is not an error.
		/// </summary>
		public static void AssertLocation(string dataName, Location3D location, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertLocation( dataName, location.Location, timestamp, errors, description );
			if( !location.AltitudeM.HasValue )
				return;
			AssertDouble( dataName + ".AltitudeM", location.AltitudeM.Value, CoreValdiationSliceDataBounds.AltitudeM, errors, timestamp, description );
		}

		public static void AssertSpeedKmh(string dataName, double speedKmh, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDouble(dataName, speedKmh, CoreValdiationSliceDataBounds.SpeedKmh, errors, timestamp, description);
		}

		public static void AssertTotalMileageKm(string dataName, double totalMileageKm, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDouble(dataName, totalMileageKm, CoreValdiationSliceDataBounds.TotalMileageKm, errors, timestamp, description);
		}

		public static void AssertTotalDuration(string dataName, TimeSpan dataValue, IList<SliceValidationErrorInfo> errors, DateTime? timestamp = null, string description = null)
		{
			AssertTimeSpan(dataName, dataValue, CoreValdiationSliceDataBounds.TotalDuration, errors, timestamp, description);
		}

		/// <summary>
		/// Each navigation field is optional and is checked only when it has a value, so a
		/// navigation with nothing set adds no records. Location and altitude are joined into a
		/// Location3D, so the altitude check runs under the ".Location" prefix.
		/// </summary>
		public static void AssertNavigaiton(string dataName, Scout.Infrastructure.Geo.Navigation navigation, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			if( navigation.Location.HasValue )
				AssertLocation( dataName + ".Location", new Location3D( navigation.Location.Value, navigation.AltitudeM ), timestamp, errors, description );
			if( navigation.SatellitesCount.HasValue )
				AssertInteger( dataName + ".SatelliteCount", navigation.SatellitesCount.Value, CoreValdiationSliceDataBounds.SatelliteCount, errors, timestamp, description );
			if( navigation.Angle.HasValue )
				AssertInteger( dataName + ".Angle", navigation.Angle.Value, CoreValdiationSliceDataBounds.HeadingAngle, errors, timestamp, description );
			if( navigation.SpeedKmh.HasValue )
				AssertSpeedKmh( dataName + ".SpeedKmh", navigation.SpeedKmh.Value, timestamp, errors, description );
		}

		public static void AssertTotalFuelVolumeL(string dataName, double fuelVolumeL, DateTime timestamp, IList<SliceValidationErrorInfo> errors, string description = null)
		{
			AssertDouble(dataName, fuelVolumeL, CoreValdiationSliceDataBounds.TotalFuelL, errors, timestamp, description);
		}

		/// <summary>
		/// Every Error overload ends here: it builds the record and appends it. The errors list
		/// must therefore be non-null and writable whenever a check fails. Records appear in the
		/// order the checks run.
		/// </summary>
		private static void Error( IList<SliceValidationErrorInfo> errors, string dataName, string dataValue, SliceValidationErrorType errorType, string min = null, string max = null, DateTime? timestamp = null, string description = null )
		{
			var error = new SliceValidationErrorInfo( dataName, dataValue, errorType, min, max, timestamp, description );
			errors.Add( error );
		}

		/// <summary>
		/// Turns date values and bounds into text before storing them. A missing bound stays null
		/// rather than becoming text.
		/// </summary>
		private static void Error( IList<SliceValidationErrorInfo> errors, string dataName, DateTime dataValue, SliceValidationErrorType errorType, DateTime? minDate, DateTime? maxDate, DateTime? timestamp = null, string description = null )
		{
			Error( errors, dataName, FormatDateTime( dataValue ), errorType, minDate.HasValue ? FormatDateTime( minDate.Value ) : null, maxDate.HasValue ? FormatDateTime( maxDate.Value ) : null, timestamp, description );
		}

		private static void Error( IList<SliceValidationErrorInfo> errors, string dataName, TimeSpan dataValue, SliceValidationErrorType errorType, TimeSpan? min, TimeSpan? max, DateTime? timestamp = null, string description = null )
		{
			Error( errors, dataName, FormatTimeSpan( dataValue ), errorType, min.HasValue ? FormatTimeSpan( min.Value ) : null, max.HasValue ? FormatTimeSpan( max.Value ) : null, timestamp, description );
		}

		/// <summary>
		/// Formats integers with the invariant culture, so the text is the same under any thread
		/// culture.
		/// </summary>
		private static void Error( IList<SliceValidationErrorInfo> errors, string dataName, long dataValue, SliceValidationErrorType errorType, long? min, long? max, DateTime? timestamp = null, string description = null )
		{
			Error( errors, dataName, dataValue.ToString( CultureInfo.InvariantCulture ), errorType, min.HasValue ? min.Value.ToString( CultureInfo.InvariantCulture ) : null, max.HasValue ? max.Value.ToString( CultureInfo.InvariantCulture ) : null, timestamp, description );
		}

		/// <summary>
		/// Doubles use the "F3" format with the current culture, so 200.5 becomes 200.500 and the
		/// decimal separator depends on the thread's culture, unlike the invariant integer path.
		/// </summary>
		private static void Error( IList<SliceValidationErrorInfo> errors, string dataName, double dataValue, SliceValidationErrorType errorType, double? min, double? max, DateTime? timestamp = null, string description = null )
		{
			Error( errors, dataName, dataValue.ToString( "F3" ), errorType, min.HasValue ? min.Value.ToString( "F3" ) : null, max.HasValue ? max.Value.ToString( "F3" ) : null, timestamp, description );
		}

		/// <summary>
		/// Hours are total hours, not wrapped at 24, and fractions of a second are dropped. For
		/// example, 1 day 2 h 5 min 7.9 s gives 26:05:07, and the 36500-day limit prints as
		/// 876000:00:00.
		/// </summary>
		private static string FormatTimeSpan( TimeSpan dataValue )
		{
			return string.Format( "{0:00}:{1:00}:{2:00}", (long)dataValue.TotalHours, dataValue.Minutes, dataValue.Seconds );
		}

		private static string FormatDateTime( DateTime dataValue )
		{
			// No culture is given, so the ':' time separator comes from the current culture. The
			// pattern is always day-first with a 24-hour clock.
			return dataValue.ToString( "dd.MM.yyyy HH:mm:ss" );
		}
	}
}
