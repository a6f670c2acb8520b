/*
 * Wraps a minimum event duration in a value object whose equality, hash code and ordering all come
 * from its single TimeSpan. Two instances with equal durations therefore count as equal, hash
 * alike and sort together.
 */
using System;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerMinEventDurationCondition : IEquatable<CoreNotificationTriggerMinEventDurationCondition>, IComparable<CoreNotificationTriggerMinEventDurationCondition>
    {
        public readonly TimeSpan Duration;


        public CoreNotificationTriggerMinEventDurationCondition(TimeSpan duration)
        {
            Duration = duration;
        }

        public bool Equals(CoreNotificationTriggerMinEventDurationCondition other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Duration.Equals(other.Duration);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check stops a derived instance from comparing equal to a base
            // instance that has the same duration.
            if (obj.GetType() != GetType()) return false;

            return Equals((CoreNotificationTriggerMinEventDurationCondition)obj);
        }

        public override int GetHashCode()
        {
            return Duration.GetHashCode();
        }

        public int CompareTo(CoreNotificationTriggerMinEventDurationCondition other)
        {
            if (ReferenceEquals(this, other)) return 0;
            // Null sorts first: any instance compares greater than null, so a 5-second condition
            // compared with null gives 1.
            if (other == null) return 1;

            return Duration.CompareTo(other.Duration);
        }
    }
}
