/*
 * Navigation source kinds numbered 1 to 5, so zero matches no member.
 */
namespace Scout.Plugins.Core.NavigationValidation
{
	public enum NavigationSourceType : byte
	{
		GpsGlonass = 1,
		Lbs,
		Hybrid,
		Wifi,
		Bluetooth
	}
}
