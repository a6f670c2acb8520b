/*
 * Every instance returns the same Resources object, created once when the type initializes.
 */
using Scout.Infrastructure.Properties;

namespace Scout.Infrastructure
{
    public class ResourceProvider
    {
        public Resources Resources
        {
            get { return ResourcesDictionary; }
        }

        private static readonly Resources ResourcesDictionary = new Resources();
    }
}
