/*
 * Byte-backed online state using the same names and values as the gateway terminal status.
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public enum OnlineStatus : byte
    {
        Unknown = 0,
        Online = 1,
        Delay = 2,
        Offline = 3
    }
}
