/*
 * Binds the shared ResourceProviderBase to this plugin's Resources class, adding no members.
 */
using Scout.Infrastructure.Client.Globalization;
using Scout.Plugins.Core.Client.Explorer.Properties;

namespace Scout.Plugins.Core.Client.Explorer
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
