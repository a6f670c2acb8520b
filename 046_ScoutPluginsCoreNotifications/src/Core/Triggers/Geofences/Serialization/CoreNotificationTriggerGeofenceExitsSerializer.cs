/*
 * Pairs the geofence-exit reader and writer. Both are built once per serializer, and the same
 * instances are returned on every GetReader and GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization
{
    public class CoreNotificationTriggerGeofenceExitsSerializer
        : INotificationTriggerConditionSerializer
    {
        /// <summary>
        /// The writer's Version constant decides which layout the paired reader must be able to
        /// handle.
        /// </summary>
        private readonly CoreNotificationTriggerGeofenceExitsWriter _writer =
            new CoreNotificationTriggerGeofenceExitsWriter();
        private readonly CoreNotificationTriggerGeofenceExitsReader _reader =
            new CoreNotificationTriggerGeofenceExitsReader();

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
