/*
 * Pairs one reader and one writer for the motorhour inspection condition. Both are created once
 * per serializer instance and returned as the same objects on every GetReader and GetWriter call.
 */
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsMhSerializer : INotificationTriggerConditionSerializer
    {
        /// <summary>
        /// Both halves must agree on version and field order, which is why they are supplied
        /// together.
        /// </summary>
        private readonly CoreNotificationTriggerInspectionsMhWriter _writer = new CoreNotificationTriggerInspectionsMhWriter();
        private readonly CoreNotificationTriggerInspectionsMhReader _reader = new CoreNotificationTriggerInspectionsMhReader();

        [NotNull]
        public ICustomReader<INotificationTriggerCondition> GetReader()
        {
            return _reader;
        }

        [NotNull]
        public ICustomWriter<INotificationTriggerCondition> GetWriter()
        {
            return _writer;
        }
    }
}
