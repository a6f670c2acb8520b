using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Drivers.Serialization;
using Xunit;
using static Scout.Tests.Apps.HttpPackageRepositoryTests;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// HttpDriversRepository against a local server that answers in the drivers wire format.
    /// </summary>
    public class HttpDriversRepositoryTests
    {
        [Fact]
        public void GetSingleDriverByToken_SendsTheTokenAndReadsTheAnswer()
        {
            string receivedToken = null;
            using (var server = new PackageServer((path, body) =>
            {
                if (!path.EndsWith("/drivers/bytoken/single") || string.IsNullOrEmpty(body))
                    return null;
                // The request body is the base64 of the drivers format, as a JSON string.
                var base64 = (string)new DataContractJsonSerializer(typeof(string)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(body)));
                receivedToken = CustomSerializer.Instance.DeserializeBase64<GetSingleDriverRequest>(new DriversReader(), base64).TokenData;
                return CustomSerializer.Instance.SerializeBase64<GetSingleDriverResponse>(new DriversWriter(),
                    new GetSingleDriverResponse(GetSingleDriverErrorCode.MultipleDriversAvailable));
            }))
            {
                var repository = new HttpDriversRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var response = repository.GetSingleDriverByToken(new GetSingleDriverRequest("card-0042"));

                Assert.Equal("card-0042", receivedToken);
                Assert.Equal(GetSingleDriverErrorCode.MultipleDriversAvailable, response.ErrorCode);
                Assert.Null(response.Driver);
            }
        }

        [Fact]
        public void DriversCache_DeletingADriver_KeepsItsGroupName()
        {
            var cacheType = typeof(DriversModel).GetNestedType("ClientDriverCache", BindingFlags.NonPublic);
            var cache = Activator.CreateInstance(cacheType, true);
            var group = new DriversGroupDto { Id = 3, Name = "Couriers", DriverIds = new[] { 1, 2 } };
            cacheType.GetMethod("Update").Invoke(cache, new object[] { new DriversCollectionViewModel(true, new[] {
                new DriversGroupViewModel(group, new[] { new DriverViewModel(new DriverDto { Id = 1, GroupId = 3 }), new DriverViewModel(new DriverDto { Id = 2, GroupId = 3 }) }) }) });

            cacheType.GetMethod("DeleteDriver").Invoke(cache, new object[] { 1 });

            var args = new object[] { 3, null };
            Assert.True((bool)cacheType.GetMethod("TryGetGroupName").Invoke(cache, args));
            Assert.Equal("Couriers", args[1]);
        }

        [Fact]
        public void ReloadCache_AvailableDriversRequestFails_LetsTheNextReloadAskAgain()
        {
            // The server answers nothing, so the available drivers request throws.
            using (var server = new PackageServer((path, body) => null, 500))
            {
                RepositoryController.Instance.RegisterRepository<IDriversRepository>(new HttpDriversRepository(new ScoutHttpConnection(new Uri(server.Address), false)));
                try
                {
                    DriversModel.Instance.ReloadCache();
                    DriversModel.Instance.ReloadCache();

                    // The second reload reaches the server only once the first has released the cache.
                    var deadline = DateTime.UtcNow.AddSeconds(10);
                    while (server.Requests.Count < 2 && DateTime.UtcNow < deadline)
                        Thread.Sleep(50);
                    Assert.Equal(2, server.Requests.Count);
                }
                finally
                {
                    RepositoryController.Instance.UnRegisterRepository<IDriversRepository>();
                }
            }
        }
    }
}
