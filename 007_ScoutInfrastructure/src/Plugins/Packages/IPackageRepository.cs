/*
 * Fetches a package for an application request and lists client extension package information.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Plugins.Packages
{
    public interface IPackageRepository : IRepository
    {
        PackageDto GetPackage(ApplicationPackageRequest request);
        ExtensionPackagesInfoCollection GetClientExtensionInfos();
    }
}
