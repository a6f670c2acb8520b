/*
 * Gives the client typed HTTP access to the unit-profiles service, version "1", through one
 * ScoutHttpProxy created in the constructor. The proxy must have a binary serializer registered
 * for each request and response type before any call. Both operations send their request as a POST
 * and return the deserialized response. GetUnitProfile goes to the root method URI, and
 * UpsertUnitProfile goes to "/upsert".
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Client.Serialization;
using Scout.Plugins.Core.UnitProfiles.V1;
using Scout.Plugins.Core.UnitProfiles.V1.Serialization;

namespace Scout.Plugins.Core.Client.UnitProfiles
{
    public sealed class HttpUnitProfileClientRepository : IUnitProfileClientRepository
    {
        private readonly ScoutHttpProxy _proxy;

        private const string Version = "1";
        public HttpUnitProfileClientRepository(ScoutHttpConnection connection)
        {
            var baseUri = ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.UnitProfilesBase, Version);
            _proxy = new ScoutHttpProxy(connection, baseUri, false);

            // One reader and one writer instance are shared by all four serializers below.
            var binarySerializationBase = new UnitProfileReader();
            var binarySerializationExtensions = new UnitProfileWriter();

            // Each request and response type that crosses the wire gets its own registration, so a
            // new DTO exchanged through this proxy needs one too.
            _proxy.RegisterCustomSerialization(new BinarySerializer<UnitProfileGetRequestV1>(binarySerializationBase, binarySerializationExtensions));
            _proxy.RegisterCustomSerialization(new BinarySerializer<UnitProfileGetResponseV1>(binarySerializationBase, binarySerializationExtensions));

            _proxy.RegisterCustomSerialization(new BinarySerializer<UnitProfilesUpsertRequestV1>(binarySerializationBase, binarySerializationExtensions));
            _proxy.RegisterCustomSerialization(new BinarySerializer<UnitProfilesUpsertResponseV1>(binarySerializationBase, binarySerializationExtensions));
        }

        #region UnitProfile

        public UnitProfileGetResponseV1 GetUnitProfile(UnitProfileGetRequestV1 getRequest)
        {
            // Reading uses a read-only method URI on the service root.
            var requestUri = ScoutHttpUriHelper.CreateReadOnlyMethodUri("/");
            return _proxy.Post<UnitProfileGetRequestV1, UnitProfileGetResponseV1>(getRequest, requestUri);
        }

        public UnitProfilesUpsertResponseV1 UpsertUnitProfile(UnitProfilesUpsertRequestV1 upsertRequest)
        {
            // Writing uses a write-only method URI at "/upsert".
            var requestUri = ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/upsert");
            return _proxy.Post<UnitProfilesUpsertRequestV1, UnitProfilesUpsertResponseV1>(upsertRequest, requestUri);
        }

        #endregion
    }
}
