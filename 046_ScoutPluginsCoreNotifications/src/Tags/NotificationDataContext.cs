using System.Collections.Generic;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Tags
{
    /// <summary>
    /// Defines data context for notification text processor.
    /// </summary>
    public class NotificationDataContext
    {
        /// <summary>
        /// Runtime values for each tag. Render replaces each tag's raw token with the matching
        /// Value.
        /// </summary>
        public readonly IReadOnlyList<NotificationDataContextTag> Tags;

        public readonly PropertyContainer Properties;

        public NotificationDataContext(IReadOnlyList<NotificationDataContextTag> tags, PropertyContainer properties)
        {
            Tags = tags;
            Properties = properties;
        }
    }

    /// <summary>
    /// Defines notification data context for single tag. 
    /// </summary>
    public class NotificationDataContextTag
    {
        public readonly string TagId;

        /// <summary>
        /// A property whose PropertyId equals the TagId is rendered with the simple token form, for
        /// example "&lt;:user&gt;".
        /// </summary>
        public readonly IReadOnlyList<NotificationDataContextTagProperty> Properties;

        public NotificationDataContextTag(string tagId, IReadOnlyList<NotificationDataContextTagProperty> properties)
        {
            TagId = tagId;
            Properties = properties;
        }
    }

    /// <summary>
    /// Defines notification data context for single tag property. 
    /// </summary>
    public class NotificationDataContextTagProperty
    {
        public readonly string PropertyId;

        /// <summary>
        /// Render writes a null Value as an empty string.
        /// </summary>
        public readonly string Value;

        public NotificationDataContextTagProperty(string propertyId, string value)
        {
            PropertyId = propertyId;
            Value = value;
        }
    }
}
