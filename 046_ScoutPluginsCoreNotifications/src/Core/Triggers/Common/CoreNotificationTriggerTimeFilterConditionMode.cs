/*
 * Byte-backed time filter modes: None = 0, Inside = 1, Outside = 2.
 */
namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public enum CoreNotificationTriggerTimeFilterConditionMode : byte
    {
        None,
        Inside,
        Outside
    }
}
