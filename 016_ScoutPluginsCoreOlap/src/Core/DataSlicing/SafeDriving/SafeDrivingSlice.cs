/*
 * Holds the result of a safe-driving data slice as objects that are fully set in their
 * constructors. SafeDrivingSlice is the root and carries analyze periods, two Int32-keyed maps of
 * per-profile speed defiances, and a map from defiance type to lists of defiance records. Each
 * profile entry pairs its speed defiances with its own analyze periods. A profile's speed
 * defiances hold its profile settings plus separate allowed and critical defiance lists. Every
 * member is a readonly field or has a private setter, so nothing can be reassigned after
 * construction, and no constructor validates or copies its arguments.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.SafeDriving;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving
{
    #region class SafeDrivingSliceDefiance

    /// <summary>
    /// One recorded defiance: its type, the UTC time range it covers, an optional measured value,
    /// the geofence it is tied to, and an optional position and geocoded address.
    /// </summary>
    public class SafeDrivingSliceDefiance
    {
        #region Public members

        public readonly DefianceOlapType          DefianceType;

        public readonly DateTimeRange             PeriodUtc;

        /// <summary>
        /// Nullable, so a defiance may carry no measured value at all, and consumers must check
        /// HasValue before reading it.
        /// </summary>
        public readonly Double?                   Value;

        /// <summary>
        /// The constructor does not check this reference, so a null geofence passes straight
        /// through.
        /// </summary>
        public readonly SafeDrivingSliceGeofenceInfo  Geofence;

        /// <summary>
        /// Position and address are independent optional values; either can be present without the
        /// other.
        /// </summary>
        public readonly Location?                 Location;
        public readonly GeocodingOlapAddress?     Address;

        public SafeDrivingSliceDefiance(DefianceOlapType defianceType, DateTimeRange periodUtc, Double? value, 
                                        SafeDrivingSliceGeofenceInfo geofence, Location? location, GeocodingOlapAddress? address)
        {
            DefianceType = defianceType;
            PeriodUtc    = periodUtc;
            Value        = value;
            Geofence     = geofence;
            Location     = location;
            Address      = address;
        }

        #endregion
    }

    #endregion
    #region class SafeDrivingSliceGeofenceInfo

    /// <summary>
    /// Identifier and display name of a geofence, as attached to a defiance.
    /// </summary>
    public class SafeDrivingSliceGeofenceInfo
    {
        #region Public members

        public readonly Int32   Id;
        public readonly String  Name;

        public SafeDrivingSliceGeofenceInfo(Int32 id, String name)
        {
            Id   = id;
            Name = name;
        }

        #endregion
    }

    #endregion
    #region class SafeDrivingSliceAnalyzePeriod

    /// <summary>
    /// BeginTimeUtc is stored apart from PartRangeUtc, and nothing here requires it to match the
    /// range's start.
    /// </summary>
    public class SafeDrivingSliceAnalyzePeriod
    {
        public DateTime             BeginTimeUtc
        {
            get;
            private set;
        }
        public DateTimeRange        PartRangeUtc
        {
            get;
            private set;
        }

        public SafeDrivingSliceAnalyzePeriod(DateTime beginTimeUtc, DateTimeRange partRangeUtc)
        {
            BeginTimeUtc = beginTimeUtc;
            PartRangeUtc = partRangeUtc;
        }
    }

    #endregion
    #region class SafeDrivingSlice

    /// <summary>
    /// SafeDrivingSliceSerializer handles only ISliceData instances that cast to this type; any
    /// other slice type is ignored there.
    /// </summary>
    public class SafeDrivingSlice : ISliceData
    {
        #region Public members

        public IReadOnlyList<SafeDrivingSliceAnalyzePeriod>                                           AnalyzePeriods
        { 
            get;
            private set;
        }
        public IReadOnlyDictionary<Int32, SafeDrivingSliceProfile>                                    SpeedProfileDefiances
        { 
            get;
            private set;
        }
        public IReadOnlyDictionary<Int32, SafeDrivingSliceProfileSpeed>                               DefaultSpeedProfileDefiances
        { 
            get;
            private set;
        }
        public IReadOnlyDictionary<DefianceOlapType, IReadOnlyList<SafeDrivingSliceDefiance>>         Defiances
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the four collections by reference with no copy and no null check, so later
        /// changes to a mutable collection behind these read-only interfaces show through the
        /// slice.
        /// </summary>
        public SafeDrivingSlice(IReadOnlyList<SafeDrivingSliceAnalyzePeriod> analyzePeriods,
                                IReadOnlyDictionary<Int32, SafeDrivingSliceProfile> speedProfileDefiances, 
                                IReadOnlyDictionary<Int32, SafeDrivingSliceProfileSpeed> defaultSpeedProfileDefiances, 
                                IReadOnlyDictionary<DefianceOlapType, IReadOnlyList<SafeDrivingSliceDefiance>> defiances)
        {
            SpeedProfileDefiances        = speedProfileDefiances;
            Defiances                    = defiances;
            DefaultSpeedProfileDefiances = defaultSpeedProfileDefiances;
            AnalyzePeriods               = analyzePeriods;
        }

        #endregion
    }

    #endregion
    #region class SafeDrivingSliceProfileSpeed

    /// <summary>
    /// Speed defiances of one profile, split into two lists that sit beside the profile's
    /// AllowedSpeedKmh and CriticalSpeedKmh values.
    /// </summary>
    public class SafeDrivingSliceProfileSpeed
    {
        public SafeDrivingSliceProfileInfo                                     Profile
        {
            get;
            private set;
        }
        public IReadOnlyList<SafeDrivingSliceDefiance>                         AllowedSpeedDefiances
        {
            get;
            private set;
        }
        public IReadOnlyList<SafeDrivingSliceDefiance>                         CriticalSpeedDefiances
        {
            get;
            private set;
        }

        public SafeDrivingSliceProfileSpeed(SafeDrivingSliceProfileInfo profile, IReadOnlyList<SafeDrivingSliceDefiance> allowedSpeedDefiances, IReadOnlyList<SafeDrivingSliceDefiance> criticialSpeedDefiances)
        {
            Profile               = profile;
            AllowedSpeedDefiances = allowedSpeedDefiances;
            CriticalSpeedDefiances = criticialSpeedDefiances;
        }
    }

    #endregion
    #region class SafeDrivingSliceProfileInfo

    /// <summary>
    /// Settings of one speed profile: id, name and two speed values in km/h.
    /// </summary>
    public class SafeDrivingSliceProfileInfo
    {
        public Int32                                                       Id
        {
            get;
            private set;
        }
        public String                                                      Name
        {
            get;
            private set;
        }
        public Double                                                      AllowedSpeedKmh
        {
            get;
            private set;
        }
        public Double                                                      CriticalSpeedKmh
        {
            get;
            private set;
        }

        public SafeDrivingSliceProfileInfo(Int32 id, String name, Double allowedSpeedKmh, Double criticalSpeedKmh)
        {
            Id               = id;
            Name             = name;
            AllowedSpeedKmh  = allowedSpeedKmh;
            CriticalSpeedKmh = criticalSpeedKmh;
        }
    }

    #endregion
    #region class SafeDrivingSliceProfile

    /// <summary>
    /// Value type of SafeDrivingSlice.SpeedProfileDefiances: a profile's speed defiances together
    /// with its own analyze periods, kept apart from the slice-wide AnalyzePeriods.
    /// </summary>
    public class SafeDrivingSliceProfile
    {
        public SafeDrivingSliceProfileSpeed                                SpeedDefiances
        {
            get;
            private set;
        }

        public IReadOnlyList<SafeDrivingSliceAnalyzePeriod>                AnalyzePeriods
        { 
            get;
            private set;
        }

        public SafeDrivingSliceProfile(SafeDrivingSliceProfileSpeed speedDefiances, IReadOnlyList<SafeDrivingSliceAnalyzePeriod> analyzePeriods)
        {
            SpeedDefiances = speedDefiances;
            AnalyzePeriods = analyzePeriods;
        }
    }

    #endregion
}
