/*
 * Sends forward geocoding searches to the server through the Scout HTTP proxy, using binary
 * serialization for both the request and the response.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Client.Serialization;
using Scout.Plugins.Core.ForwardGeocoding;
using Scout.Plugins.Core.ForwardGeocoding.Serialization;

namespace Scout.Plugins.Core.Client.ForwardGeocoding
{
    public sealed class HttpForwardGeofcodingRepository : IForwardGeofcodingRepository
    {
        private readonly ScoutHttpProxy _proxy;
        
        public HttpForwardGeofcodingRepository(ScoutHttpConnection connection)
        {            
            this._proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ForwardGeocoding), false);

            var reader = new ForwardGeocodingReader();
            var writer = new ForwardGeocodingWriter();

            // Both the request and response types get a BinarySerializer built from the same
            // reader and writer pair, so the proxy encodes the posted request and decodes the
            // reply in one format.
            this._proxy.RegisterCustomSerialization(new BinarySerializer<ForwardGeocodingRequest>(reader, writer));
            this._proxy.RegisterCustomSerialization(new BinarySerializer<ForwardGeocodingResponse>(reader, writer));
        }

        public ForwardGeocodingResponse Search(ForwardGeocodingRequest request)
        {           
            var requestUri = ScoutHttpUriHelper.CreateReadOnlyMethodUri("/search");

            return this._proxy.Post<ForwardGeocodingRequest, ForwardGeocodingResponse>(request, requestUri);            
        }
    }
}
