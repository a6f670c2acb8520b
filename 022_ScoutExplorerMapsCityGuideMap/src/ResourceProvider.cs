/*
 * Plugs this module's Resources type into the shared provider base, which gets instances through
 * CreateResources.
 */
using Scout.Explorer.Maps.CityGuideMap.Properties;
using Scout.Infrastructure.Client.Globalization;



namespace Scout.Explorer.Maps.CityGuideMap
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
        protected override Resources CreateResources()
        {
            return new Resources();
        }
    }
}
