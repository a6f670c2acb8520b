/*
 * Batch of single task requests, posted in one call to create several tasks.
 */
namespace Scout.Plugins.Core.Configurator
{
    public class DeviceConfigurationTasksRequest
    {
        public DeviceConfigurationTaskRequest[] Tasks { get; set; }
    }
}
