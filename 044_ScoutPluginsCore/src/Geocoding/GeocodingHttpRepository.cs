/*
 * Implements IGeocodingRepository by posting each request over HTTP through a ScoutHttpProxy
 * rooted at the geocoding base service URI. The constructor wires one shared GeocodingWriter and
 * GeocodingReader to every request and response type. Each method then makes a single Post to its
 * own read-only method URI.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Geocoding.Serialization;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingHttpRepository : IGeocodingRepository
    {
        private readonly ScoutHttpProxy _proxy;
        /// <summary>
        /// One writer and one reader instance serve all registered types, and both are created with
        /// the repository.
        /// </summary>
        private readonly GeocodingWriter _writer = new GeocodingWriter();
        private readonly GeocodingReader _reader = new GeocodingReader();

        public GeocodingHttpRepository(ScoutHttpConnection connection)
        {
            var baseUri = ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.GeocodingBase);
            _proxy = new ScoutHttpProxy(connection, baseUri, false);
            // Every type posted or returned below is registered here with the shared writer and
            // reader, so this is done before any Post can run.
            _proxy.RegisterCustomSerialization<GeocodingRequest>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressResponse>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressAreaResponse>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressTextResponse>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingMassRequest>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressMassResponse>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressAreaMassResponse>(_writer, _reader);
            _proxy.RegisterCustomSerialization<GeocodingAddressTextMassResponse>(_writer, _reader);
        }

        public GeocodingAddressResponse GetAddress(GeocodingRequest request)
        {
            return _proxy.Post<GeocodingRequest, GeocodingAddressResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("address"));
        }

        public GeocodingAddressTextResponse GetAddressText(GeocodingRequest request)
        {
            return _proxy.Post<GeocodingRequest, GeocodingAddressTextResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("addresstext"));
        }

        public GeocodingAddressMassResponse GetMassAddress(GeocodingMassRequest request)
        {
            // Posts the whole Locations array in one call. Unlike GeocodingRepositoryProxy, this
            // class does not split the array into chunks.
            return _proxy.Post<GeocodingMassRequest, GeocodingAddressMassResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("addressmass"));
        }

        public GeocodingAddressTextMassResponse GetMassAddressText(GeocodingMassRequest request)
        {
            return _proxy.Post<GeocodingMassRequest, GeocodingAddressTextMassResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("addresstextmass"));
        }
    }
}
