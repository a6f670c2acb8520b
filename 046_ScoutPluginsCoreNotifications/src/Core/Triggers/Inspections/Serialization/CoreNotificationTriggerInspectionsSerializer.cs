/*
 * Pairs one inspection reader and one inspection writer, created with the serializer. Both getters
 * return those same instances on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Inspections.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerInspectionsWriter _writer = new CoreNotificationTriggerInspectionsWriter();
        private readonly CoreNotificationTriggerInspectionsReader _reader = new CoreNotificationTriggerInspectionsReader();

        public ICustomReader<INotificationTriggerCondition> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<INotificationTriggerCondition> GetWriter()
        {
            return _writer;
        }
    }
}
