/*
 * Answers communicator requests for geozone data by passing each request to an injected
 * repository. Handle picks a private method by the message's Method string. Each of these methods
 * decodes the Base64 argument with the reader that knows its request type, calls the matching
 * repository method, and encodes the result back to Base64 with a writer. The reader and writer
 * instances are created once per handler and shared by every call it serves. A request the switch
 * does not recognise gets a null reply.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.GeoZones.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.GeoZones
{
    /// <summary>
    /// Stateless apart from the repository and the serializer helpers, so one instance can serve
    /// many messages in sequence.
    /// </summary>
    public class GeozonesRepositoryHandler : ICommunicatorMessageHandler
    {
        private readonly IGeozonesRepository _geozonesRepository;

        public const string HandlerName = "GeozonesRepository";

        private readonly GeoZonesWriter _geoZonesWriter = new GeoZonesWriter();

        private readonly GeoZonesReader _geoZonesReader = new GeoZonesReader();

        private readonly ScopesWriter _scopesWriter = new ScopesWriter();
        private readonly ScopesReader _scopesReader  = new ScopesReader();

        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();

        public GeozonesRepositoryHandler(IGeozonesRepository geozonesRepository)
        {
            // Checked up front because every dispatched method dereferences the repository.
            if (geozonesRepository == null) throw new ArgumentNullException("geozonesRepository");
            _geozonesRepository = geozonesRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // The null check runs before dispatch. Methods that ignore their argument, such as
            // GetGeozoneGroups and GetVisibleGeozonesCount, still get a null reply unless the
            // caller sends some non-null Argument.
            if (message == null || message.Argument == null)
            {
                return null;
            }

            // Method names are matched case-sensitively by the switch, so a method name sent in
            // different casing falls through to the null reply.
            switch (message.Method)
            {
                case "GetGeozoneGroups":
                    return GetGeozoneGroups();
                case "GetScopeGeozoneGroups":
                    return GetScopeGeozoneGroups(message.Argument);
                case "GetPositionGeozoneGroups":
                    return GetPositionGeozoneGroups(message.Argument);
                case "GetVisibleGeozonesCount":
                    return GetVisibleGeozonesCount();
                case "GetVisibleGeozones":
                    return GetVisibleGeozones(message.Argument);
                case "GetGroupGeozones":
                    return GetGroupGeozones(message.Argument);
                case "GetMassGroupGeofences":
                    return GetMassGroupGeofences(message.Argument);
                case "SaveGeozonesChanges":
                    return SaveGeozonesChanges(message.Argument);
                case "AssignScopes":
                    return AssignScopes(message.Argument);
                case "GetAssignedScopes":
                    return GetAssignedScopes(message.Argument);
                case "GetGeozones":
                    return GetGeozones(message.Argument);
                case "GetGeofencesPreviews":
                    return GetGeofencesPreviews(message.Argument);
            }
            // Reached for any unrecognised method name.
            return null;
        }

        /// <summary>
        /// Takes no argument, so the message Argument is never decoded here.
        /// </summary>
        private string GetGeozoneGroups()
        {
            var result = _geozonesRepository.GetGeozoneGroups();
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string GetScopeGeozoneGroups(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var result = _geozonesRepository.GetScopeGeozoneGroups(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string GetPositionGeozoneGroups(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var result = _geozonesRepository.GetPositionGeozoneGroups(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        /// <summary>
        /// Like GetGeozoneGroups, it reads no argument. The count result is still encoded with the
        /// geozones writer.
        /// </summary>
        private string GetVisibleGeozonesCount()
        {
            var result = _geozonesRepository.GetVisibleGeozonesCount();
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string GetVisibleGeozones(string argumentStr)
        {
            // Paging arguments arrive as an ObjectChunkRequest, which is decoded with the
            // object-operations reader rather than the geozones reader.
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectChunkRequest>(_objectRequestReader, argumentStr);
            var result = _geozonesRepository.GetVisibleGeozones(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string GetGroupGeozones(string argumentStr)
        {
            // Uses the geozones reader because the request type belongs to the geozones namespace.
            // The serializer needs a reader that handles the requested type.
            var argument = CustomSerializer.Instance.DeserializeBase64<GetGroupGeozonesRequest>(_geoZonesReader, argumentStr);
            var result = _geozonesRepository.GetGroupGeozones(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string GetMassGroupGeofences(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var result = _geozonesRepository.GetMassGroupGeofences(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }

        private string SaveGeozonesChanges(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<GeozonesChangesRequest>(_geoZonesReader, argumentStr);
            var result = _geozonesRepository.SaveGeozonesChanges(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }  

        /// <summary>
        /// Unlike the others, this one decodes with the scopes reader and encodes the repository's
        /// reply with the object-operations writer.
        /// </summary>
        private string AssignScopes(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectScopesAssignment>(_scopesReader, argumentStr);
            var result = _geozonesRepository.AssignScopes(argument);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, result);
        }

        /// <summary>
        /// The reverse pairing of AssignScopes: an object-id request comes in, and the reply is
        /// written by the scopes writer.
        /// </summary>
        private string GetAssignedScopes(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var result = _geozonesRepository.GetAssignedScopes(argument);
            return CustomSerializer.Instance.SerializeBase64(_scopesWriter, result);
        }

        private string GetGeozones(string argumentStr)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<GeozonesRequest>(_geoZonesReader, argumentStr);
            var result = _geozonesRepository.GetGeozones(argument);
            return CustomSerializer.Instance.SerializeBase64(_geoZonesWriter, result);
        }
        
        /// <summary>
        /// Takes the same GeozonesRequest as GetGeozones but asks the repository for previews only.
        /// </summary>
        private string GetGeofencesPreviews(string argumentString)
        {
            var argument = CustomSerializer.Instance.DeserializeBase64<GeozonesRequest>(this._geoZonesReader, argumentString);
            var result = this._geozonesRepository.GetGeofencesPreviews(argument);
            return CustomSerializer.Instance.SerializeBase64(this._geoZonesWriter, result);
        }
    }
}
