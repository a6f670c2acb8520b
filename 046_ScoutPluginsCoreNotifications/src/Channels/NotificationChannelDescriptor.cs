/*
 * Describes a notification channel by name, title and description; the values are set once in the
 * constructor because the setters are private.
 */
namespace Scout.Plugins.Core.Notifications.Channels
{
    public class NotificationChannelDescriptor
    {
        #region Properties

        public string Name { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        #endregion

        public NotificationChannelDescriptor(string name, string title, string description)
        {
            Name = name;
            Title = title;
            Description = description;
        }
    }
}
