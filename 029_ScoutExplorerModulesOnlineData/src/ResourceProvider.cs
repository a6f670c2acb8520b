/*
 * Exposes this module's Resources strings through ResourceProviderBase and adds no members of its
 * own.
 */
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client.Globalization;

namespace Scout.Explorer.Modules.OnlineData
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
