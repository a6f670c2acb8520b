namespace Scout.Plugins.Core.Notifications.Channels
{
    /// <summary>
    /// Settings of one notification channel; each channel type has its own class, read and
    /// written by the serializer registered for that type.
    /// </summary>
    public interface INotificationChannelConfiguration
    {
    }
}
