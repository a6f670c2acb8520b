/*
 * Byte-backed terminal online state, where the zero default reads as Unknown.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public enum GatewayTerminalOnlineStatus : byte
    {
        Unknown = 0,
        Online = 1,
        Delay = 2,
        Offline = 3
    }
}
