/*
 * Pairs the geofence-entry reader and writer. Both are built once per serializer, and the same
 * instances are returned on every GetReader and GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization
{
    public class CoreNotificationTriggerGeofenceEntersSerializer
        : INotificationTriggerConditionSerializer
    {
        /// <summary>
        /// The writer's Version constant decides which layout the paired reader must be able to
        /// handle.
        /// </summary>
        private readonly CoreNotificationTriggerGeofenceEntersWriter _writer =
            new CoreNotificationTriggerGeofenceEntersWriter();
        private readonly CoreNotificationTriggerGeofenceEntersReader _reader =
            new CoreNotificationTriggerGeofenceEntersReader();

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
