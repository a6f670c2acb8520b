/*
 * Ties the plugin's generated resource strings into the shared localization base.
 */
using Scout.Explorer.Maps.IngitMap.Properties;
using Scout.Infrastructure.Client.Globalization;

namespace Scout.Explorer.Maps.IngitMap {
    public class ResourceProvider: ResourceProviderBase<Resources>
    { }
}
