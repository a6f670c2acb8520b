/*
 * Declares two asynchronous lookups that each return an array of ExtensionInfo.
 */
using System.Threading.Tasks;

namespace Scout.CoreLicenses.Client.Configuration
{
    public interface IExtensionsInfoProvider
    {
        Task<ExtensionInfo[]> GetAllExtensions();

        Task<ExtensionInfo[]> GetEnabledExtensions();
    }
}
