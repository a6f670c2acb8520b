/*
 * Holds the list of tag descriptors available in one context; NotificationTagProcessor reads it to
 * convert between raw and display tag text.
 */
using System.Collections.Generic;


namespace Scout.Plugins.Core.Notifications.Tags
{
    /// <summary>
    /// Defines tag context.
    /// </summary>
    public class NotificationTagContext
    {
        public readonly IReadOnlyList<NotificationTagDescriptor> AvailableTags;

        public NotificationTagContext(IReadOnlyList<NotificationTagDescriptor> availableTags)
        {
            AvailableTags = availableTags;
        }
    }
}
