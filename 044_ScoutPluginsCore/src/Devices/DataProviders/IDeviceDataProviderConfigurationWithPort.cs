/*
 * A data-provider configuration that exposes the port number it uses.
 */
namespace Scout.Plugins.Core.Devices.DataProviders
{
	public interface IDeviceDataProviderConfigurationWithPort
	{
		uint GetPortNumer();
	}
}
