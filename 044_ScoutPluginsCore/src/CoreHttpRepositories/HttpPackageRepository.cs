using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Plugins.Packages.Serialization;

namespace Scout.Plugins.Core.CoreHttpRepositories
{
	/// <summary>
	/// The client extensions and their packages over HTTP. Errors reach the caller:
	/// ClientPackagesManager logs them and goes on without the package.
	/// </summary>
	public class HttpPackageRepository : IPackageRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpPackageRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.PackagesBase), false);

			// The request goes as JSON; the answers come in the package wire format.
			PackageWriter packageWriter = new PackageWriter();
			PackageReader packageReader = new PackageReader();
			_proxy.RegisterCustomSerialization<PackageDto>(packageWriter, packageReader);
			_proxy.RegisterCustomSerialization<ExtensionPackagesInfoCollection>(packageWriter, packageReader);
		}

		/// <summary>
		/// The extensions of the signed-in client application (the session tells which) with
		/// their package ids.
		/// </summary>
		public ExtensionPackagesInfoCollection GetClientExtensionInfos()
		{
			return _proxy.Get<ExtensionPackagesInfoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("/client_extensions"));
		}

		/// <summary>
		/// One package of an extension, built for the requesting application, with its
		/// assemblies.
		/// </summary>
		public PackageDto GetPackage(ApplicationPackageRequest request)
		{
			return _proxy.Post<ApplicationPackageRequest, PackageDto>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/package"));
		}
	}
}
