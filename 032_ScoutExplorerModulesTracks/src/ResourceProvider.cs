/*
 * Binds ResourceProviderBase to this module's Resources class, adding no members of its own.
 */
namespace Scout.Explorer.Modules.Tracks
{
    using Scout.Explorer.Modules.Tracks.Properties;
    using Scout.Infrastructure.Client.Globalization;

    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
