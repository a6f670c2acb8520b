/*
 * Gives out the single accidents reader and writer it creates at construction, so every GetReader
 * and GetWriter call on one serializer returns the same instances.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Accidents.Serialization
{
	public class CoreNotificationTriggerAccidentsSerializer : INotificationTriggerConditionSerializer
	{
		private readonly CoreNotificationTriggerAccidentsWriter _writer = new CoreNotificationTriggerAccidentsWriter();
		private readonly CoreNotificationTriggerAccidentsReader _reader = new CoreNotificationTriggerAccidentsReader();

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
