/*
 * Exposes the Studio's own Resources through the shared base provider.
 */
using Scout.Infrastructure.Client.Globalization;
using Scout.Studio.Properties;

namespace Scout.Studio
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
