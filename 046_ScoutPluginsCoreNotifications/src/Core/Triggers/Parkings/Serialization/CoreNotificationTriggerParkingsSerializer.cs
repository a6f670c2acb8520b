/*
 * Supplies the parking condition's reader and writer as one serializer. The same two instances are
 * returned on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Parkings.Serialization
{
    public class CoreNotificationTriggerParkingsSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerParkingsWriter _writer = new CoreNotificationTriggerParkingsWriter();
        private readonly CoreNotificationTriggerParkingsReader _reader = new CoreNotificationTriggerParkingsReader();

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
