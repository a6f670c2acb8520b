/*
 * Gets and applies typed data limited to reference types, and Apply returns a condition.
 */
namespace Scout.Plugins.Core.Notifications.Triggers
{
    public interface INotificationTriggerCondition
    {
        TData Get<TData>() where TData : class;

        INotificationTriggerCondition Apply<TData>(TData data) where TData : class;
    }
}
