/*
 * Holds the settings of an accident notification trigger. It has three optional extra filters:
 * minimum impact force, standing inside a radius for some time, and parking after the accident.
 * Each has an on/off flag and its own values. It also carries the shared unit, geofence and time
 * filters. Instances are immutable: Get hands out one shared filter picked by its type, and Apply
 * returns a new instance with one shared filter replaced and every other value copied unchanged.
 */
using System;

using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Accidents
{
    public class CoreNotificationTriggerAccidentsCondition :
         INotificationTriggerCondition
    {
        /// <summary>
        /// Default settings for the extra filters. The constructor does not fall back to them, so a
        /// caller must pass them in itself. Every extra filter is off by default. The standing and
        /// parking durations are 300 s (5 minutes) and the after-accident timeout is 180 s (3
        /// minutes).
        /// </summary>
        public static readonly bool DefaultUseMinImpactForceFilter = false;
        public static readonly double DefaultMinImpactForceG = 0;
        public static readonly bool DefaultUseStandingInRadiusFilter = false;
        public static readonly double DefaultRadiusM = 200;
        public static readonly TimeSpan DefaultStandingInRadiusDuration = TimeSpan.FromSeconds(300);
        public static readonly bool DefaultUseParkingAfterAccidentFilter = false;
        public static readonly TimeSpan DefaultAfterAccidentTimeout = TimeSpan.FromSeconds(180);
        public static readonly TimeSpan DefaultParkingDuration = TimeSpan.FromSeconds(300);

        /// <summary>
        /// Stores every argument as given, with no range or null checks, so null shared filters or
        /// negative durations are kept as they are.
        /// </summary>
        public CoreNotificationTriggerAccidentsCondition(
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter,
            bool useMinImpactForceFilter,
            double minImpactForceG,
            bool useStandingInRadiusFilter,
            double radiusM,
            TimeSpan standingInRadiusDuration,
            bool useParkingAfterAccidentFilter,
            TimeSpan afterAccidentTimeout,
            TimeSpan parkingDuration)
        {
            UseMinImpactForceFilter = useMinImpactForceFilter;
            MinImpactForceG = minImpactForceG;
            UseStandingInRadiusFilter = useStandingInRadiusFilter;
            RadiusM = radiusM;
            StandingInRadiusDuration = standingInRadiusDuration;
            UseParkingAfterAccidentFilter = useParkingAfterAccidentFilter;
            AfterAccidentTimeout = afterAccidentTimeout;
            ParkingDuration = parkingDuration;

            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
        }

        public bool UseMinImpactForceFilter
        {
            get;
        }

        public double MinImpactForceG
        {
            get;
        }


        public bool UseStandingInRadiusFilter
        {
            get;
        }

        public double RadiusM
        {
            get;
        }

        public TimeSpan StandingInRadiusDuration
        {
            get;
        }


        public bool UseParkingAfterAccidentFilter
        {
            get;
        }

        public TimeSpan AfterAccidentTimeout
        {
            get;
        }

        public TimeSpan ParkingDuration
        {
            get;
        }


        public CoreNotificationTriggerUnitFilterCondition UnitFilter
        {
            get;
        }

        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter
        {
            get;
        }

        public CoreNotificationTriggerTimeFilterCondition TimeFilter
        {
            get;
        }


        /// <summary>
        /// Picks a shared filter by comparing the generic type argument exactly, not any runtime
        /// type. For example, Get&lt;CoreNotificationTriggerTimeFilterCondition&gt;() returns
        /// TimeFilter, while Get&lt;object&gt;() or any other type argument returns null.
        /// </summary>
        public TData Get<TData>() where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                return UnitFilter as TData;
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                return GeofenceFilter as TData;
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                return TimeFilter as TData;
            }

            return null;
        }

        /// <summary>
        /// Builds a copy with the one shared filter that matches TData replaced. The match is on
        /// the exact type argument, so Apply&lt;object&gt;(unitFilter) finds no branch and returns
        /// this unchanged.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // When data is null the ?? keeps the current filter, so Apply can swap a filter
                // but never clear it to null. All eleven values must be passed in constructor
                // order, and adding a setting means updating all three branches.
                return new CoreNotificationTriggerAccidentsCondition(
                    data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter,
                    GeofenceFilter,
                    TimeFilter,
                    UseMinImpactForceFilter,
                    MinImpactForceG,
                    UseStandingInRadiusFilter,
                    RadiusM,
                    StandingInRadiusDuration,
                    UseParkingAfterAccidentFilter,
                    AfterAccidentTimeout,
                    ParkingDuration);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;

                return new CoreNotificationTriggerAccidentsCondition(
                    UnitFilter,
                    geofenceFilter,
                    TimeFilter,
                    UseMinImpactForceFilter,
                    MinImpactForceG,
                    UseStandingInRadiusFilter,
                    RadiusM,
                    StandingInRadiusDuration,
                    UseParkingAfterAccidentFilter,
                    AfterAccidentTimeout,
                    ParkingDuration);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;

                return new CoreNotificationTriggerAccidentsCondition(
                    UnitFilter,
                    GeofenceFilter,
                    timeFilter,
                    UseMinImpactForceFilter,
                    MinImpactForceG,
                    UseStandingInRadiusFilter,
                    RadiusM,
                    StandingInRadiusDuration,
                    UseParkingAfterAccidentFilter,
                    AfterAccidentTimeout,
                    ParkingDuration);
            }

            // An unmatched filter type leaves the condition as it is and returns the same instance
            // rather than a copy.
            return this;
        }
    }
}
