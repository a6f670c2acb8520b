/*
 * Supplies this module's localized texts by giving the base class a factory that creates
 * Properties.Resources.
 */
using Scout.Infrastructure.Client.Globalization;

namespace Scout.Explorer.Modules.SquareMeasure
{
    public class ResourceProvider : ResourceProviderBase<Properties.Resources>
    {
        public ResourceProvider()
            : base(() => new Properties.Resources())
        {
        }
    }
}
