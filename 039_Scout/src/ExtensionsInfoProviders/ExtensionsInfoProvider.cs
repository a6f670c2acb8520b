/*
 * Implements the extensions info provider contract for the licensing client configuration; both
 * queries, for all and for enabled extensions, return null.
 */
using Scout.CoreLicenses.Client.Configuration;
using System.Threading.Tasks;

namespace ExtensionsInfoProviders
{
    internal class ExtensionsInfoProvider : global::Scout.CoreLicenses.Client.Configuration.IExtensionsInfoProvider
    {
        public Task<ExtensionInfo[]> GetAllExtensions()
        {
            return null;
        }

        public Task<ExtensionInfo[]> GetEnabledExtensions()
        {
            return null;
        }
    }
}
