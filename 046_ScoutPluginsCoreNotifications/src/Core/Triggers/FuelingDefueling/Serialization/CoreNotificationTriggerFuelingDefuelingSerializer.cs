/*
 * Exposes the fueling and defueling condition's reader and writer as a pair. Each is created once
 * with the serializer, and the same instance is returned on every call, so the reader's
 * common-reader field is shared across reads.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling.Serialization
{
    public class CoreNotificationTriggerFuelingDefuelingSerializer
        : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerFuelingDefuelingWriter _writer =
            new CoreNotificationTriggerFuelingDefuelingWriter();
        private readonly CoreNotificationTriggerFuelingDefuelingReader _reader =
            new CoreNotificationTriggerFuelingDefuelingReader();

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
