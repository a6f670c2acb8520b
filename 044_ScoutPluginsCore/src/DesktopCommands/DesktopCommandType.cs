/*
 * Commands sent to desktop clients, stored in a byte, with Unknown as zero.
 */
namespace Scout.Plugins.Core.DesktopCommands
{
	public enum DesktopCommandType : byte
	{
		Unknown,
		Logout,
		UpdateClientLimitations
	}
}
