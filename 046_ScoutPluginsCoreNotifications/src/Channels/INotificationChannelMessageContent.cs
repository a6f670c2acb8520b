namespace Scout.Plugins.Core.Notifications.Channels
{
    /// <summary>
    /// A message as built for delivery through one channel type, its tags already filled in.
    /// </summary>
    public interface INotificationChannelMessageContent
    {
    }
}
