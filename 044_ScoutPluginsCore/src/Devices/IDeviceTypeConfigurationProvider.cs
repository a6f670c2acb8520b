/*
 * A device type supplies its default configuration through this single method.
 */
namespace Scout.Plugins.Core.Devices
{
	public interface IDeviceTypeConfigurationProvider
	{
		DeviceConfiguration CreateDefaultConfiguration();
	}
}
