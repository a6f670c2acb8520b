/*
 * Fetches client capabilities over HTTP. GetCapabilities reads a string from the root read-only
 * method of the capability service, decodes it from Base64 and deserializes the bytes into a
 * PropertyContainer.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Platform.Library;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Plugins.Core.Client.Capabilities
{
    public sealed class HttpCapabilityRepository : ICapabilityRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpCapabilityRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.CapabilityBase), false);
        }

        public PropertyContainer GetCapabilities()
        {
            // A null or malformed string makes Convert.FromBase64String throw, and nothing here
            // catches it.
            return BinarySerializer.DeserializeProperties(Convert.FromBase64String(_proxy.Get<String>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"))));
        }
    }
}
