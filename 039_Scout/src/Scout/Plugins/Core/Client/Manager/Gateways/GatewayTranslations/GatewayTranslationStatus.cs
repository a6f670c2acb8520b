/*
 * Byte-backed translation state using the same seven names and values as the port status.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations
{
    public enum GatewayTranslationStatus : byte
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
