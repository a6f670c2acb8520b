/*
 * Exposes this assembly's Resources through the shared resource provider base class.
 */
using Scout.CoreLicenses.Client.Properties;
using Scout.Infrastructure.Client.Globalization;

namespace Scout.CoreLicenses.Client
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
