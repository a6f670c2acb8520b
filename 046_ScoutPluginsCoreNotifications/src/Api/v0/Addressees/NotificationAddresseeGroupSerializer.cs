/*
 * Hands out a reader and a writer for NotificationAddresseeGroupDto. Each is created once with the
 * serializer instance, so repeated GetReader or GetWriter calls return the same object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	public class NotificationAddresseeGroupSerializer
	{
		#region Public methods
		public ICustomReader<NotificationAddresseeGroupDto> GetReader()
		{
			return _reader;
		}
		public ICustomWriter<NotificationAddresseeGroupDto> GetWriter()
		{
			return _writer;
		}
		#endregion

		#region Private fields
		private readonly NotificationAddresseeGroupReader _reader = new NotificationAddresseeGroupReader();
		private readonly NotificationAddresseeGroupWriter _writer = new NotificationAddresseeGroupWriter();
		#endregion
	}
}
