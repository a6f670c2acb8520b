using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Plugins.Packages.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreHttpRepositories;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// After login the packages manager asks HttpPackageRepository for the client's extensions
    /// and then for each package; a local server answers in the package wire format.
    /// </summary>
    public class HttpPackageRepositoryTests
    {
        [Fact]
        public void GetClientExtensionInfosAndGetPackage_ReadThePackageWireFormat()
        {
            var extensionId = new ScoutId(Guid.NewGuid(), new ScoutVersion(2, 1));
            var packageId = new ScoutId(Guid.NewGuid(), new ScoutVersion(2, 1, 3));
            var package = new PackageDto
            {
                Name = "Notifications",
                Title = "Notifications",
                Description = "Studio notifications",
                PackageId = packageId,
                ExtensionId = extensionId,
                TargetApplication = ScoutApplicationId.StudioId,
                Assemblies = new[] { new AssemblyDto { File = new byte[] { 77, 90, 1 }, Name = "N.dll", PluginClassNames = new[] { "N.Plugin" }, FullName = "N, Version=1.0.0.0" } }
            };
            var extensions = new ExtensionPackagesInfoCollection
            {
                ExtensionPackagesInfos = new[] { new ExtensionPackagesInfo { ExtensionId = extensionId, PackagesIds = new[] { packageId } } }
            };

            string packageRequestBody = null;
            using (var server = new PackageServer((path, body) =>
            {
                if (path == "/V0/packages/R/client_extensions")
                    return CustomSerializer.Instance.Serialize<ExtensionPackagesInfoCollection>(new PackageWriter(), extensions).ToBase64String();
                if (path == "/V0/packages/R/package")
                {
                    packageRequestBody = body;
                    return CustomSerializer.Instance.Serialize<PackageDto>(new PackageWriter(), package).ToBase64String();
                }
                return null;
            }))
            {
                var repository = new HttpPackageRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var infos = repository.GetClientExtensionInfos().ExtensionPackagesInfos;
                Assert.Single(infos);
                Assert.Equal(extensionId, infos[0].ExtensionId);
                Assert.Equal(new[] { packageId }, infos[0].PackagesIds);

                var received = repository.GetPackage(new ApplicationPackageRequest(ScoutApplicationId.StudioId, extensionId, packageId));
                // The request goes as the proxy's DataContract JSON.
                var request = (ApplicationPackageRequest)new DataContractJsonSerializer(typeof(ApplicationPackageRequest)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(packageRequestBody)));
                Assert.Equal(new object[] { ScoutApplicationId.StudioId, extensionId, packageId }, new object[] { request.ApplicationId, request.ExtensionId, request.PackageId });
                Assert.Equal("Notifications", received.Name);
                Assert.Equal(packageId, received.PackageId);
                Assert.Equal(extensionId, received.ExtensionId);
                Assert.Equal(ScoutApplicationId.StudioId, received.TargetApplication);
                Assert.Equal(new byte[] { 77, 90, 1 }, received.Assemblies[0].File);
                Assert.Equal(new[] { "N.Plugin" }, received.Assemblies[0].PluginClassNames);
            }
        }

        /// <summary>
        /// Answers each request with the text the reply function gives for its path, or the
        /// failure status (404 unless given).
        /// </summary>
        internal sealed class PackageServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public PackageServer(Func<string, string, string> reply, int failureStatus = 404)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                Address = "http://127.0.0.1:" + port;
                _listener.Prefixes.Add(Address + "/");
                _listener.Start();
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = _listener.GetContext(); }
                        catch (Exception) { return; }

                        string body;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                            body = reader.ReadToEnd();

                        LastAuthorization = context.Request.Headers["Authorization"];
                        Requests.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.Headers["ScoutAuthorization"]);
                        var answer = reply(context.Request.Url.AbsolutePath, body);
                        if (answer == null)
                        {
                            context.Response.StatusCode = failureStatus;
                        }
                        else
                        {
                            var bytes = Encoding.UTF8.GetBytes(answer);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                        context.Response.Close();
                    }
                });
            }

            public string Address { get; }

            public string LastAuthorization { get; private set; }

            /// <summary>
            /// "METHOD path?query session" of each request, in arrival order.
            /// </summary>
            public System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}
