using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Globalization;
using Scout.Manager.Properties;

namespace Scout.Manager
{
    /// <summary>
    /// Provides an instance to current project Resources
    /// </summary>
    public class ResourceProvider : ResourceProviderBase<Scout.Manager.Properties.Resources>
    {
    }
}
