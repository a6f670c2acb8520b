namespace Scout.Plugins.Core.Notifications.Channels
{
    /// <summary>
    /// The message a scenario sends through one channel type, with its text still holding the
    /// raw tags; each channel type has its own class.
    /// </summary>
    public interface INotificationChannelMessageTemplate
    {
    }
}
