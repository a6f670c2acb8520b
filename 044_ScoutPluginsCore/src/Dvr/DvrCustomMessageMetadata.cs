/*
 * Groups three fixed strings, one message-type name and two field keys, so all code using them
 * refers to identical values.
 */
namespace Scout.Plugins.Core.Dvr
{
    public static class DvrCustomMessageMetadata
    {
        public static readonly string MessageType = "dvr_metadata";
        public static readonly string EventTypeFieldKey = "event_type";
        public static readonly string FileNameFieldKey = "file_name";
    }
}
