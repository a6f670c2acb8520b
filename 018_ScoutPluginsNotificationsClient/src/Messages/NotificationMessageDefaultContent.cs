/*
 * Holds a header, short text and long text as an immutable triple. The values are stored exactly
 * as given, and null is allowed.
 */
namespace Scout.Plugins.Notifications.Client.Messages
{
    public class NotificationMessageDefaultContent
    {
        public string Header { get; }
        public string ShortText { get; }
        public string LongText { get; }

        public NotificationMessageDefaultContent(string header, string shortText, string longText)
        {
            Header = header;
            ShortText = shortText;
            LongText = longText;
        }
    }
}
