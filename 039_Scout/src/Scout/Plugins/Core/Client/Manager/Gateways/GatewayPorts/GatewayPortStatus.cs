/*
 * Byte-backed port state with seven fixed values, where an uninitialised value reads as Unknown.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts
{
    public enum GatewayPortStatus : byte
    {
        Unknown = 0,
        Real = 1,
        Added = 2,
        Edited = 3,
        Deleted = 4,
        Starting = 5,
        Stopping = 6
    }
}
