/*
 * Asynchronous client for the geocoding service at baseUrl plus "/geocoding"; it posts single or
 * batch requests and returns typed responses. The constructor builds one proxy, keeps the client
 * id and registers GeocodingWriter and GeocodingReader for every request and response type the
 * methods use. Each of the three methods then appends its own path and the same clientId query
 * parameter.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Net;
using Scout.Infrastructure.Net.PlatformHttp;
using Scout.Plugins.Core.Geocoding.Serialization;

namespace Scout.Plugins.Core.Geocoding
{
    public class HttpCoreGeocodingRepository
    {
        private readonly PlatformHttpProxy _proxy;
        private readonly Guid _clientId;

        public HttpCoreGeocodingRepository(string baseUrl, Guid clientId)
        {
            // The string is joined with no separator handling, so a base of "x/" becomes
            // "x//geocoding".
            var scoutGeocodingServiceUrl = string.Format("{0}/geocoding", baseUrl);
            var client = new PlatformHttpClient();
            _proxy = new PlatformHttpProxy(scoutGeocodingServiceUrl, client);
            // string.Format writes a Guid in its default hyphenated "D" form, and that text is
            // what goes into every query string below.
            _clientId = clientId;

            var geocodingWriter = new GeocodingWriter();
            var geocodingReader = new GeocodingReader();

            // Every request and response type posted or read by the methods below appears in this
            // list, including both batch types.
            _proxy.RegisterCustomSerialization<GeocodingRequest>(geocodingWriter, geocodingReader);
            _proxy.RegisterCustomSerialization<GeocodingAddressResponse>(geocodingWriter, geocodingReader);
            _proxy.RegisterCustomSerialization<GeocodingAddressTextResponse>(geocodingWriter, geocodingReader);
            _proxy.RegisterCustomSerialization<GeocodingAddressTextMassResponse>(geocodingWriter, geocodingReader);
            _proxy.RegisterCustomSerialization<GeocodingMassRequest>(geocodingWriter, geocodingReader);
        }

        public async Task<GeocodingAddressResponse> FindAddress(GeocodingRequest request)
        {
            // The client id travels only in the query string, not in the request body.
            var response = await _proxy.PostAsync<GeocodingRequest, GeocodingAddressResponse>(request, string.Format("/findaddress?clientId={0}", _clientId));
            return response;
        }

        public async Task<GeocodingAddressTextResponse> FindAddressText(GeocodingRequest request)
        {
            var response = await _proxy.PostAsync<GeocodingRequest, GeocodingAddressTextResponse>(request, string.Format("/findaddresstext?clientId={0}", _clientId));
            return response;
        }

        /// <summary>
        /// Batch variant: a single GeocodingMassRequest is posted and answered with one
        /// GeocodingAddressTextMassResponse.
        /// </summary>
        public async Task<GeocodingAddressTextMassResponse> FindMassAddressText(GeocodingMassRequest request)
        {
            var response = await _proxy.PostAsync<GeocodingMassRequest, GeocodingAddressTextMassResponse>(request, string.Format("/findmassaddresstext?clientId={0}", _clientId));
            return response;
        }
    }
}
