/*
 * Posts a FullOnlineDataRequest to the full online data address through a ScoutHttpProxy and
 * returns the decoded FullOnlineDataResponse.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.FullOnlineData.Serialization;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class HttpFullOnlineDataRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpFullOnlineDataRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.FullOnlineDataBase);

            var writer = new FullOnlineDataWriter();
            var reader = new FullOnlineDataReader();

            // The request type and the response type are registered with the same FullOnlineData
            // writer and reader pair.
            _proxy.RegisterCustomSerialization<FullOnlineDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<FullOnlineDataResponse>(writer, reader);
        }

        public FullOnlineDataResponse GetFullOnlineData(FullOnlineDataRequest request)
        {
            // This call is synchronous and passes no extra argument. The proxy's result is
            // returned unchanged.
            var response = _proxy.Post<FullOnlineDataRequest, FullOnlineDataResponse>(request);
            return response;
        }
    }
}
