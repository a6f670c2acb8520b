/*
 * Batch of per-device white-list requests, posted in one creation call.
 */
namespace Scout.Plugins.Core.Configurator
{
	public class DevicesWhiteListRequest
	{
		public DeviceWhiteListRequest[] Tasks { get; set; }
	}
}
