/*
 * Wrapper carrying an array of unit-to-device pairs for transfer.
 */
namespace Scout.Plugins.Core.Units
{
	public class UnitsDevicesCollectionDto
	{
		public UnitDeviceDto[] UnitsDevices { get; set; }
	}
}
