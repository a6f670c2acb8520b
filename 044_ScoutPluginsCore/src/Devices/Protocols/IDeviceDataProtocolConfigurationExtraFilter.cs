/*
 * A protocol configuration reports whether its filtering is applied across all DB.
 */
namespace Scout.Plugins.Core.Devices.Protocols
{
	public interface IDeviceDataProtocolConfigurationExtraFilter
	{
		bool IsFilteringByAllDb();
	}
}
