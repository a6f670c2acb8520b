/*
 * Text for one device when creating an SMS command task.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceSmsRequest
	{
        public DeviceId DeviceId { get; set; }

		public string Text { get; set; }
	}
}
