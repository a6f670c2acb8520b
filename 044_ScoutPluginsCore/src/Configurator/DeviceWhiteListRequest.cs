/*
 * Raw task bytes for one device, batched inside DevicesWhiteListRequest.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceWhiteListRequest
	{
		public DeviceId DeviceId { get; set; }

		public byte[] TaskData { get; set; }
	}
}
