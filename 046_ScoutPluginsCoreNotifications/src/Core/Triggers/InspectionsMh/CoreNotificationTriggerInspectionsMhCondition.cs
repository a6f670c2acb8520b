/*
 * Immutable trigger condition holding two motorhour counts and a unit filter. Get exposes the unit
 * filter when asked for its exact type, and Apply returns a copy with the unit filter swapped
 * while leaving the original untouched.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh
{
    public sealed class CoreNotificationTriggerInspectionsMhCondition : INotificationTriggerCondition
    {
        public int MotorhoursBetweenInspections { get; }
        public int MotorhoursUntilNextInspection { get; }
        [NotNull]
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }

        public CoreNotificationTriggerInspectionsMhCondition(int motorhoursBetweenInspections, int motorhoursUntilNextInspection, [NotNull] CoreNotificationTriggerUnitFilterCondition unitFilter)
        {
            MotorhoursBetweenInspections = motorhoursBetweenInspections;
            MotorhoursUntilNextInspection = motorhoursUntilNextInspection;
            UnitFilter = unitFilter;
        }

        [CanBeNull]
        public TData Get<TData>() where TData : class
        {
            // The test compares the type argument itself, not the runtime type of a value, so
            // asking for any other type, even a base type of the filter, yields null.
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition)) return UnitFilter as TData;
            return null;
        }

        [NotNull]
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // A null argument keeps the current filter, so Apply(null) still builds a new
                // instance with the same content as this one.
                var inner = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
                return new CoreNotificationTriggerInspectionsMhCondition(MotorhoursBetweenInspections,
                                                                         MotorhoursUntilNextInspection,
                                                                         inner);
            }

            // Unsupported type arguments return this same instance rather than a copy.
            return this;
        }
    }
}
