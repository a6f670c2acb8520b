/*
 * Wraps an opaque byte array as a trigger condition that exposes no typed data: Get always returns
 * null and the typed Apply returns the condition unchanged.
 */
namespace Scout.Plugins.Core.Notifications.Triggers
{
    /// <summary>
    /// Defines raw trigger condition.
    /// </summary>
    public class NotificationTriggerRawCondition : INotificationTriggerCondition
    {
        public byte[] Data { get; }

        public NotificationTriggerRawCondition(byte[] data)
        {
            Data = data;
        }

        public TData Get<TData>() where TData : class
        {
            return null;
        }

        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            return this;
        }

        public INotificationTriggerCondition Apply(INotificationTriggerCondition otherCondition)
        {
            // Combining with another raw condition yields that other condition; a null or non-raw
            // condition leaves this one in place.
            if (otherCondition != null)
            {
                if (otherCondition is NotificationTriggerRawCondition)
                    return otherCondition;
            }

            return this;
        }
    }
}
