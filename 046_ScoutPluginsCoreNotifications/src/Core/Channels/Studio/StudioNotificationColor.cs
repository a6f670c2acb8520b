/*
 * Immutable colour of four bytes: alpha first, then red, green and blue, which is also the
 * serialization order.
 */
namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio
{
	public struct StudioNotificationColor
	{
		public readonly byte Alpha;
		public readonly byte Red;
		public readonly byte Green;
		public readonly byte Blue;

		public StudioNotificationColor(byte alpha, byte red, byte green, byte blue)
		{
			Alpha = alpha;
			Red = red;
			Green = green;
			Blue = blue;
		}
	}
}
