/*
 * Pairs a unit id with an optional device id.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Units
{
	public class UnitDeviceDto
	{
		public int UnitId { get; set; }

		public DeviceId? DeviceId { get; set; } 
	}
}
