/*
 * Exposes this module's Resources strings through the shared resource provider base.
 */
using Scout.Explorer.Modules.Settings.Properties;
using Scout.Infrastructure.Client.Globalization;


namespace Scout.Explorer.Modules.Settings
{
    public class ResourceProvider: ResourceProviderBase<Resources>
    {
        
    }
}
