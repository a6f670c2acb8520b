/*
 * Routes communicator messages for the geofence repository by method name. Each Base64 argument is
 * turned into a request object, passed to IGeofencesRepository, and the result is returned
 * Base64-encoded. Geofence-specific types go through GeofenceReader and GeofenceWriter. Id
 * requests, counts, id lists and plain operation results use the object-operations reader and
 * writer. A message with no argument gets null before any dispatch, and so does an unknown method
 * name. Each handler instance creates its own readers and writers once, when it is constructed.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Geofences.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Geofences
{
    public class GeofencesRepositoryHandler : ICommunicatorMessageHandler
    {
        public const string HandlerName = "GeofencesRepository";
        private readonly IGeofencesRepository _geofencesRepository;

        private readonly GeofenceReader _geofenceReader = new GeofenceReader();
        private readonly GeofenceWriter _geofenceWriter = new GeofenceWriter();
        private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();

        public GeofencesRepositoryHandler(IGeofencesRepository geofencesRepository)
        {
            // The repository is required; rejecting null here lets every handler method call it
            // without its own check.
            if (geofencesRepository == null) throw new ArgumentNullException(nameof(geofencesRepository));
            
            _geofencesRepository = geofencesRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // This check runs before the switch, so even GetGeofenceGroups and
            // GetAllVisibleGeofences, which ignore the argument, answer null unless some argument
            // string is sent.
            if (message?.Argument == null)
            {
                return null;
            }

            // Method names are matched exactly and case-sensitively. A name not listed falls to
            // the default and returns null, the same as a missing argument.
            switch (message.Method)
            {
                case "GetPageGeofences":
                    return GetPageGeofences(message.Argument);
                case "GetGeofencesCount":
                    return GetGeofencesCount(message.Argument);
                case "GetGeofenceGroups":
                    return GetGeofenceGroups();
                case "GetAllVisibleGeofences":
                    return GetAllVisibleGeofences();
                case "SaveGeofencePageChanges":
                    return SaveGeofencePageChanges(message.Argument);
                case "AddGeofences":
                    return AddGeofences(message.Argument);
                case "AddGeofenceGroup":
                    return AddGeofenceGroup(message.Argument);
                case "RemoveGeofenceGroup":
                    return RemoveGeofenceGroup(message.Argument);
                case "UpdateGeofenceGroup":
                    return UpdateGeofenceGroup(message.Argument);
                case "MoveGeofenceToGroup":
                    return MoveGeofenceToGroup(message.Argument);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each private method takes the same three steps. It decodes the Base64 argument into the
        /// request type, calls the matching repository method, and encodes the result with the
        /// writer for that result type.
        /// </summary>
        private string GetPageGeofences(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GetPageGeofencesRequest>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.GetPageGeofences(request);
            return CustomSerializer.Instance.SerializeBase64<GeofenceDtoCollection>(_geofenceWriter, response);
        }

        /// <summary>
        /// The count comes back as an ObjectCountResponse, so the object-operations writer encodes
        /// it, not the geofence writer.
        /// </summary>
        private string GetGeofencesCount(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GetGeofencesCountRequest>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.GetGeofencesCount(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectCountResponse>(_objectOperationsWriter, response);
        }

        /// <summary>
        /// Public and without an argument, so it can be called directly, bypassing Handle and its
        /// argument check.
        /// </summary>
        public string GetGeofenceGroups()
        {
            var response = _geofencesRepository.GetGeofenceGroups();
            return CustomSerializer.Instance.SerializeBase64<GeofenceGroupDtoCollection>(_geofenceWriter, response);
        }

        public string GetAllVisibleGeofences()
        {
            var response = _geofencesRepository.GetAllVisibleGeofences();
            return CustomSerializer.Instance.SerializeBase64<GeofenceDtoCollection>(_geofenceWriter, response);
        }

        private string SaveGeofencePageChanges(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<SaveGeofencePageChangesRequest>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.SaveGeofencePageChanges(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(_objectOperationsWriter, response);
        }

        /// <summary>
        /// The request is a whole GeofenceDtoCollection, and the answer is the id list the
        /// repository returns for the added geofences.
        /// </summary>
        private string AddGeofences(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GeofenceDtoCollection>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.AddGeofences(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectIdsResponse>(_objectOperationsWriter, response);
        }

        private string AddGeofenceGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GeofenceGroupDto>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.AddGeofenceGroup(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectIdResponse>(_objectOperationsWriter, response);
        }

        /// <summary>
        /// The only request read with the object-operations reader, because it is a plain
        /// ObjectIdRequest and not a geofence type.
        /// </summary>
        private string RemoveGeofenceGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectOperationsReader, argumentStr);
            var response = _geofencesRepository.RemoveGeofenceGroup(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(_objectOperationsWriter, response);
        }

        private string UpdateGeofenceGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<UpdateGeofenceGroupRequest>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.UpdateGeofenceGroup(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(_objectOperationsWriter, response);
        }

        /// <summary>
        /// Like saving page changes, removing a group and updating a group, this returns a plain
        /// ObjectOperationResponse encoded by the object-operations writer.
        /// </summary>
        private string MoveGeofenceToGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<MoveGeofenceToGroupRequest>(_geofenceReader, argumentStr);
            var response = _geofencesRepository.MoveGeofenceToGroup(request);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(_objectOperationsWriter, response);
        }
    }
}
