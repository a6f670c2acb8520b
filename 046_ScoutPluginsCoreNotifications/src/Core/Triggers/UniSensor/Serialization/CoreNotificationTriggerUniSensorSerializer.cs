/*
 * Groups a single writer and a single reader for uni-sensor trigger conditions behind the
 * serializer interface; each getter returns the same instance on every call, so all callers share
 * them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor.Serialization
{
    public class CoreNotificationTriggerUniSensorSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerUniSensorWriter _writer = new CoreNotificationTriggerUniSensorWriter();
        private readonly CoreNotificationTriggerUniSensorReader _reader = new CoreNotificationTriggerUniSensorReader();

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
