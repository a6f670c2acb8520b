/*
 * Byte-backed origin marker; Unknown, value zero, is the default.
 */
namespace Scout.Plugins.Core.Client.UnitGroupSources
{
    public enum UnitGroupSource : byte
    {
        Unknown,
        Server,
        Client
    }
}
