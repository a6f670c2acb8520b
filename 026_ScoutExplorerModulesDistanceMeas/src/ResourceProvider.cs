/*
 * Exposes this module's Resources strings through the shared resource provider base.
 */
using Scout.Explorer.Modules.DistanceMeasure.Properties;
using Scout.Infrastructure.Client.Globalization;

namespace Scout.Explorer.Modules.DistanceMeasure
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
