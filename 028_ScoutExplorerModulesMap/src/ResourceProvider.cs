/*
 * Exposes the module's Resources strings through the shared ResourceProviderBase, adding nothing
 * of its own.
 */
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using Scout.Infrastructure.Client.Globalization;
using Scout.Explorer.Modules.Map.Properties;
using Resources = Scout.Explorer.Modules.Map.Properties.Resources;

namespace Scout.Explorer.Modules.Map
{
    public class ResourceProvider : ResourceProviderBase<Resources>
    {
    }
}
