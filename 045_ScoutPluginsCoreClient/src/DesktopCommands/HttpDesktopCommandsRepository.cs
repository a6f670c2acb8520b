/*
 * Fetches desktop commands from the server through a Scout HTTP proxy rooted at the
 * desktop-commands service URI. A custom reader and writer are registered for both the request and
 * the response types. GetCommandsSince posts the request to the read-only "since" method and
 * returns the parsed response unchanged.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.DesktopCommands;

namespace Scout.Plugins.Core.Client.DesktopCommands
{
	public class HttpDesktopCommandsRepository : IDesktopCommandsRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpDesktopCommandsRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.DesktopCommandsBase), false);
			var reader = new DesktopCommandsReader();
			var writer = new DesktopCommandsWriter();
			_proxy.RegisterCustomSerialization<DesktopCommandsRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<DesktopCommandsResponse>(writer, reader);
		}

		public DesktopCommandsResponse GetCommandsSince(DesktopCommandsRequest request)
		{
			DesktopCommandsResponse result = _proxy.Post<DesktopCommandsRequest, DesktopCommandsResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("since"));

			return result;
		}
	}
}
