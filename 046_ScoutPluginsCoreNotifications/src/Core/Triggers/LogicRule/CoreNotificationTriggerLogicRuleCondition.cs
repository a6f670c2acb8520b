/*
 * Immutable trigger condition for logic rules that bundles a minimum event duration, unit,
 * geofence, time and activation filters, plus a name filter string. Get hands out one of the five
 * filter objects when asked for its exact type. Apply produces a new condition in which exactly
 * one of those filters is replaced, while every other value, including the name filter, is carried
 * over. Callers can thus read a filter, build a changed one elsewhere and apply it back without
 * mutating the shared instance.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule
{
    public class CoreNotificationTriggerLogicRuleCondition : INotificationTriggerCondition
    {
        [NotNull]
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }

        [NotNull]
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }

        [NotNull]
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }

        [NotNull]
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }

        /// <summary>
        /// Unlike the other members this is a plain string, so it has no entry in Get or Apply and
        /// can only be set through the constructor.
        /// </summary>
        [NotNull]
        public string NameFilter { get; }

        /// <summary>
        /// Records read from version 1 data get an activation filter constructed with false here.
        /// </summary>
        [NotNull]
        public CoreNotificationTriggerActivationFilterCondition ActivationFilter { get; }

        /// <summary>
        /// Arguments are stored as given with no checks; the NotNull annotations state what callers
        /// are expected to pass.
        /// </summary>
        public CoreNotificationTriggerLogicRuleCondition([NotNull] CoreNotificationTriggerMinEventDurationCondition minEventDuration,
                                                         [NotNull] CoreNotificationTriggerUnitFilterCondition unitFilter,
                                                         [NotNull] CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
                                                         [NotNull] CoreNotificationTriggerTimeFilterCondition timeFilter,
                                                         [NotNull] string nameFilter,
                                                         [NotNull] CoreNotificationTriggerActivationFilterCondition activationFilter)
        {
            MinEventDuration = minEventDuration;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
            NameFilter = nameFilter;
            ActivationFilter = activationFilter;
        }

        [CanBeNull]
        public TData Get<TData>() where TData : class
        {
            // Each branch compares the type argument itself, not the runtime type of any value, so
            // a request for a base or unrelated type falls through to null. For example,
            // Get<CoreNotificationTriggerTimeFilterCondition>() returns TimeFilter, while
            // Get<string>() returns null.
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition)) return UnitFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition)) return GeofenceFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition)) return TimeFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition)) return MinEventDuration as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerActivationFilterCondition)) return ActivationFilter as TData;
            return null;
        }

        [NotNull]
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            // Every branch follows the same pattern: cast data to the matched type, fall back to
            // the current value when data is null, and rebuild with all other members copied in
            // constructor order.
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // When data is null, the as cast yields null and ?? keeps UnitFilter, so the
                // result matches this instance in content but is a different object.
                var inner = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
                return new CoreNotificationTriggerLogicRuleCondition(MinEventDuration,
                                                                     inner,
                                                                     GeofenceFilter,
                                                                     TimeFilter,
                                                                     NameFilter,
                                                                     ActivationFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var inner = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;
                return new CoreNotificationTriggerLogicRuleCondition(MinEventDuration,
                                                                     UnitFilter,
                                                                     inner,
                                                                     TimeFilter,
                                                                     NameFilter,
                                                                     ActivationFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var inner = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;
                return new CoreNotificationTriggerLogicRuleCondition(MinEventDuration,
                                                                     UnitFilter,
                                                                     GeofenceFilter,
                                                                     inner,
                                                                     NameFilter,
                                                                     ActivationFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var inner = data as CoreNotificationTriggerMinEventDurationCondition ?? MinEventDuration;
                // The minimum event duration is the constructor's first parameter, so here inner
                // goes into the first position rather than the one it takes in the other branches.
                return new CoreNotificationTriggerLogicRuleCondition(inner,
                                                                     UnitFilter,
                                                                     GeofenceFilter,
                                                                     TimeFilter,
                                                                     NameFilter,
                                                                     ActivationFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerActivationFilterCondition))
            {
                var inner = data as CoreNotificationTriggerActivationFilterCondition ?? ActivationFilter;
                return new CoreNotificationTriggerLogicRuleCondition(MinEventDuration,
                                                                     UnitFilter,
                                                                     GeofenceFilter,
                                                                     TimeFilter,
                                                                     NameFilter,
                                                                     inner);
            }
            // A type argument outside the five filter types, such as string for the name filter,
            // returns this instance unchanged.
            return this;
        }
    }
}
