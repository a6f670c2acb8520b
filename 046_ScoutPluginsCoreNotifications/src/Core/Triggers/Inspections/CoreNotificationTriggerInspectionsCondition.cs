/*
 * Immutable inspection trigger condition: two kilometre mileage settings and a unit filter. Get
 * and Apply expose only the unit filter and match it by the exact generic type argument. The
 * mileage values are kept as they are across Apply.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Inspections
{
    public sealed class CoreNotificationTriggerInspectionsCondition : INotificationTriggerCondition
    {
        public int MileageBetweenInspectionsKm { get; }
        public int MileageUntilNextInspectionKm { get; }
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }

        public CoreNotificationTriggerInspectionsCondition(
            int mileageBetweenInspectionsKm, 
            int mileageUntilNextInspectionKm,
            CoreNotificationTriggerUnitFilterCondition unitFilter)
        {
            MileageBetweenInspectionsKm = mileageBetweenInspectionsKm;
            MileageUntilNextInspectionKm = mileageUntilNextInspectionKm;
            UnitFilter = unitFilter;
        }

        /// <summary>
        /// The unit filter is the only part this condition offers; every other requested type gives
        /// null.
        /// </summary>
        public TData Get<TData>()
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                return UnitFilter as TData;
            }
            return null;
        }

        /// <summary>
        /// Apply returns a copy with the same mileages. The unit filter is replaced, or kept when
        /// data is null or not a unit filter. Any other type returns this instance.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
                return new CoreNotificationTriggerInspectionsCondition(
                    MileageBetweenInspectionsKm, 
                    MileageUntilNextInspectionKm, 
                    unitFilter);
            }
            return this;
        }
    }
}
