/*
 * Pairs a tag id with a property id to pick the single tag property that InsertTagToDisplayText
 * adds.
 */
namespace Scout.Plugins.Core.Notifications.Tags
{
    /// <summary>
    /// Identifies tags's property.
    /// </summary>
    public class NotificationTagPropertyIdentity
    {
        public readonly string TagId;
        public readonly string PropertyId;

        public NotificationTagPropertyIdentity(string tagId, string propertyId)
        {
            TagId = tagId;
            PropertyId = propertyId;
        }
    }
}
