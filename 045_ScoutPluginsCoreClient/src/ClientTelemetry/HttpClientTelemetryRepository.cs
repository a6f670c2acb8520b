/*
 * Sends telemetry batches to the server through a Scout HTTP proxy rooted at the client-telemetry
 * service URI. The constructor registers one custom reader and writer pair for both the settings
 * response and the data collection types. ReportActivity posts a collection to the write-only
 * "report" method without reading a reply.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Platform.ClientTelemetry;
using Scout.Platform.ClientTelemetry.Serialization;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
	public sealed class HttpClientTelemetryRepository : IClientTelemetryRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpClientTelemetryRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ClientTelemetryBase), false);
			var serializer = new HttpClientTelemetryReader();
			var writer = new HttpClientTelemetryWriter();
			_proxy.RegisterCustomSerialization<ClientTelemetrySettingsResponse>(writer, serializer);
			_proxy.RegisterCustomSerialization<ClientTelemetryDataDtoCollection>(writer, serializer);
		}

		public void ReportActivity(ClientTelemetryDataDtoCollection data)
		{
			_proxy.Post(data, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("report"));
		}
	}
}
