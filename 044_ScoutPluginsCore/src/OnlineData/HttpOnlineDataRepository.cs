/*
 * Fetches online terminal data by posting an OnlineDataRequest over HTTP to the onlinedata
 * endpoint and reading back a TerminalOnlineDataDtoCollection.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.OnlineData.Serialization;

namespace Scout.Plugins.Core.OnlineData
{
	public class HttpOnlineDataRepository : IOnlineDataRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpOnlineDataRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, "onlinedata", false);

			var writer = new OnlineDataWriter();
			var reader = new OnlineDataReader();
			// The request type and the response type are each registered with the same writer and
			// reader pair, which Post then uses.
			_proxy.RegisterCustomSerialization<TerminalOnlineDataDtoCollection>(writer, reader);
			_proxy.RegisterCustomSerialization<OnlineDataRequest>(writer, reader);
		}

		public TerminalOnlineDataDtoCollection GetOnlineData(OnlineDataRequest request)
		{
			return _proxy.Post<OnlineDataRequest, TerminalOnlineDataDtoCollection>(request, "");
		}
	}
}
