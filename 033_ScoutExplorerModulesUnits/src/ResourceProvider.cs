/*
 * Binds the shared resource provider base to this module's resources and adds no members.
 */
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Globalization;

namespace Scout.Explorer.Modules.Units
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
