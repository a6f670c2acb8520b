/*
 * Request for one device task, posted on its own or batched in
 * DeviceConfigurationTasksRequest.Tasks.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceConfigurationTaskRequest
	{
		public DeviceId DeviceId { get; set; }

		public byte[] SignatureData { get; set; }

		public byte[] TaskData { get; set; }

		public ConfigurationTaskType TaskType { get; set; }
	}
}
