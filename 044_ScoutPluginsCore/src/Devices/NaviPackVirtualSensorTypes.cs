/*
 * Virtual sensor kinds as bytes: HDOP, VDOP and PDOP, plus Unknown at zero.
 */
namespace Scout.Plugins.Core.Devices
{
	public enum NaviPackVirtualSensorTypes : byte
	{
		Unknown,
		Hdop,
		Vdop,
		Pdop
	}
}
