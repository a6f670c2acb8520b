/*
 * Bundles the satellites writer and reader behind INotificationTriggerConditionSerializer. It
 * creates each once per serializer and returns those same instances from GetReader and GetWriter
 * every time.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Satellites.Serialization
{
    public class CoreNotificationTriggerSatellitesSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerSatellitesWriter _writer = new CoreNotificationTriggerSatellitesWriter();
        private readonly CoreNotificationTriggerSatellitesReader _reader = new CoreNotificationTriggerSatellitesReader();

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
