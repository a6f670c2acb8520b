/*
 * Holds the fixed limits and decimal-place counts used when checking slice data. Each limit is an
 * immutable min/max pair built once when the type initializes. CoreValidationHelper reads the
 * real, integer, TimeSpan and DateTime pairs and rejects only values strictly below Min or above
 * Max, so a value equal to either limit passes. The class keeps no other state and has no methods.
 */
using System;

using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.SafeDriving;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Ixvozo;
using Scout.Plugins.Core.Olap.Core.Tracks;

namespace Scout.Plugins.Core.Olap.Core.DataValidation
{
	public static class CoreValdiationSliceDataBounds
	{
		/// <summary>
		/// Million * 10 evaluates to 10,000,000 as an int constant, well inside int range.
		/// </summary>
		private const int Million = 1000000;
		private const int Billion = 1000000000;

		/// <summary>
		/// Decimal-place counts for each measured quantity. The latitude and longitude change
		/// values carry one place more than the coordinates themselves, six against five.
		/// </summary>
		public static readonly DecimalPlaces SpeedPlacesCount = DecimalPlaces.Two;
		public static readonly DecimalPlaces FuelPlacesCount = DecimalPlaces.Two;
		public static readonly DecimalPlaces MileagePlacesCount = DecimalPlaces.Three;
		public static readonly DecimalPlaces LatitudePlacesCount = DecimalPlaces.Five;
		public static readonly DecimalPlaces LongitudePlacesCount = DecimalPlaces.Five;
		public static readonly DecimalPlaces AltitudePlacesCount = DecimalPlaces.Two;
		public static readonly DecimalPlaces LatitudeChangePlacesCount = DecimalPlaces.Six;
		public static readonly DecimalPlaces LongitudeChangePlacesCount = DecimalPlaces.Six;

		/// <summary>
		/// Byte.MaxValue caps the satellite count at 255. Heading accepts both 0 and 360, because
		/// the helper rejects only values strictly outside the pair.
		/// </summary>
		public static readonly CoreValidationIntegerValueBounds SatelliteCount = new CoreValidationIntegerValueBounds( 0, Byte.MaxValue );
		public static readonly CoreValidationIntegerValueBounds HeadingAngle = new CoreValidationIntegerValueBounds( 0, 360 );

		public static readonly CoreValidationRealValueBounds Latitude = new CoreValidationRealValueBounds( -90, 90 );
		public static readonly CoreValidationRealValueBounds Longitude = new CoreValidationRealValueBounds( -180, 180 );
		public static readonly CoreValidationRealValueBounds AltitudeM = new CoreValidationRealValueBounds( -10000, 10000 );

		public static readonly CoreValidationRealValueBounds SpeedKmh = new CoreValidationRealValueBounds( 0, 200 );
		public static readonly CoreValidationRealValueBounds TotalFuelL = new CoreValidationRealValueBounds( 0, Billion );
		public static readonly CoreValidationRealValueBounds FuelChangeL = new CoreValidationRealValueBounds( -10000, 10000 );
		public static readonly CoreValidationRealValueBounds TotalMileageKm = new CoreValidationRealValueBounds( 0, Million * 10 );
		public static readonly CoreValidationRealValueBounds MileageChangeKm = new CoreValidationRealValueBounds( 0, 1000 );

		/// <summary>
		/// A movement period is limited to 1000 km, while a break period shares the 10,000,000 km
		/// ceiling used for total mileage.
		/// </summary>
		public static readonly CoreValidationRealValueBounds MovementPeriodMileageKm = new CoreValidationRealValueBounds( 0, 1000 );
		public static readonly CoreValidationRealValueBounds BreakPeriodMileageKm = new CoreValidationRealValueBounds( 0, Million * 10 );

		/// <summary>
		/// Acceleration and braking use mirrored ranges: acceleration runs from 0 up to 40, and
		/// braking runs from 0 down to -40. The rotation pair below splits right and left by sign
		/// in the same way.
		/// </summary>
		public static readonly CoreValidationRealValueBounds Acceleration = new CoreValidationRealValueBounds( 0, 40 );
		public static readonly CoreValidationRealValueBounds Braking = new CoreValidationRealValueBounds( -40, 0 );

		public static readonly CoreValidationRealValueBounds AllowedSpeedOverdraft = new CoreValidationRealValueBounds( 0, 300 );
		public static readonly CoreValidationRealValueBounds CriticalSpeedOverdraft = new CoreValidationRealValueBounds( 0, 300 );
		public static readonly CoreValidationIntegerValueBounds EngineRevolutionOverdraft = new CoreValidationIntegerValueBounds( 0, 20000 );

		public static readonly CoreValidationRealValueBounds RotationRight = new CoreValidationRealValueBounds( 0, 40 );
		public static readonly CoreValidationRealValueBounds RotationLeft = new CoreValidationRealValueBounds( -40, 0 );

		/// <summary>
		/// SliceTimeOffset also limits each slice part's length through AssertSliceTimeSpan, so a
		/// part longer than one hour, or with a negative length, is reported. TotalDuration allows
		/// up to 36500 days.
		/// </summary>
		public static readonly CoreValidationTimeSpanValueBounds SliceTimeOffset = new CoreValidationTimeSpanValueBounds( TimeSpan.Zero, TimeSpan.FromHours( 1 ) );
		public static readonly CoreValidationTimeSpanValueBounds TotalDuration = new CoreValidationTimeSpanValueBounds( TimeSpan.Zero, TimeSpan.FromDays( 36500 ) );

		/// <summary>
		/// This is the default range for every AssertDateTime call that takes no explicit bounds,
		/// which includes all the period and slice-part checks in the helper.
		/// </summary>
		public static readonly CoreValidationDateTimeValueBounds DateTime = new CoreValidationDateTimeValueBounds( new DateTime( 2000, 1, 1 ), new DateTime( 2100, 1, 1 ) );

		/// <summary>
		/// Enum limits come from the array returned by Enum.GetValues. GetLowerBound(0) is that
		/// array's first index, 0, and GetUpperBound(0) is the number of declared members minus
		/// one, so an enum with four members yields 0..3. Each result is cast to byte before the
		/// pair is built.
		/// </summary>
		public static readonly CoreValidationIntegerValueBounds DefianceType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( DefianceOlapType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( DefianceOlapType ) ).GetUpperBound( 0 ) );
		/// <summary>
		/// The lower limit is taken from the enum array as above, but the upper limit is a fixed 15
		/// rather than being derived from the member count.
		/// </summary>
		public static readonly CoreValidationIntegerValueBounds NavigationSystemType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( NavigationSystemType ) ).GetLowerBound( 0 ), 15 );
		public static readonly CoreValidationIntegerValueBounds TrackPeriodOlapType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( TrackPeriodOlapType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( TrackPeriodOlapType ) ).GetUpperBound( 0 ) );
		public static readonly CoreValidationIntegerValueBounds TrackMotorPeriodOlapType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( TrackMotorPeriodOlapType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( TrackMotorPeriodOlapType ) ).GetUpperBound( 0 ) );
		public static readonly CoreValidationIntegerValueBounds GeocodingOlapAddressType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( GeocodingOlapAddressType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( GeocodingOlapAddressType ) ).GetUpperBound( 0 ) );
		public static readonly CoreValidationIntegerValueBounds FuelEventOlapType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( IxvozoFuelEventType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( IxvozoFuelEventType ) ).GetUpperBound( 0 ) );
		public static readonly CoreValidationIntegerValueBounds ValueType = new CoreValidationIntegerValueBounds( (byte)Enum.GetValues( typeof( ClrType ) ).GetLowerBound( 0 ), (byte)Enum.GetValues( typeof( ClrType ) ).GetUpperBound( 0 ) );
	}
}
