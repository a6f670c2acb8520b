/*
 * Implements ISafeDrivingServerRepository on the client side by forwarding each call over an
 * ICommunicator. If the call has a request object, the object-operations writer encodes it as
 * Base64 text. The proxy sends it with Send under HandlerName and a fixed method name, then
 * decodes the returned string with the reader for the expected response family. Calls without
 * input send null as the argument. The serializers are built once per instance and reused, and the
 * method names match the cases in SafeDrivingRepositoryHandler.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.SafeDriving.Api.V1.ExclusionPeriods;
using Scout.Plugins.Core.SafeDriving.Api.V1.ExclusionPeriods.Serialization;
using Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles.Serialization;
using Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles.Serialization;
using Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Api.V1
{
    public class SafeDrivingServerRepositoryProxy : ISafeDrivingServerRepository, IRepository
    {
        /// <summary>
        /// Target name passed to every Send; it equals SafeDrivingRepositoryHandler.HandlerName.
        /// </summary>
        public const string HandlerName = "SafeDrivingRepository";

        /// <summary>
        /// This is the only channel for all calls; apart from it, the proxy holds only its
        /// serializers.
        /// </summary>
        private readonly ICommunicator _communicator;

        private readonly SdSafetyProfilesWriter _safetyProfilesWriter;
        private readonly SdSafetyProfilesReader _safetyProfilesReader;

        private readonly SdSpeedProfilesWriter _speedProfilesWriter;
        private readonly SdSpeedProfilesReader _speedProfilesReader;

        private readonly SdReportProfilesWriter _reportProfilesWriter;
        private readonly SdReportProfilesReader _reportProfilesReader;

        private readonly SdExclusionPeriodsWriter _exclusionPeriodsWriter;
        private readonly SdExclusionPeriodsReader _exclusionPeriodsReader;

        private readonly ObjectOperationsWriter _objectOperationsWriter;
        private readonly ObjectOperationsReader _objectOperationsReader;
        public SafeDrivingServerRepositoryProxy(ICommunicator communicator)
        {
            // Rejects a null communicator here, so the failure shows up at construction rather
            // than on the first repository call.
            if (communicator == null)
                throw new ArgumentNullException("communicator");

            _communicator = communicator;

            _safetyProfilesWriter = new SdSafetyProfilesWriter();
            _safetyProfilesReader = new SdSafetyProfilesReader();

            _speedProfilesWriter = new SdSpeedProfilesWriter();
            _speedProfilesReader = new SdSpeedProfilesReader();

            _reportProfilesWriter = new SdReportProfilesWriter();
            _reportProfilesReader = new SdReportProfilesReader();

            _exclusionPeriodsWriter = new SdExclusionPeriodsWriter();
            _exclusionPeriodsReader = new SdExclusionPeriodsReader();

            _objectOperationsWriter = new ObjectOperationsWriter();
            _objectOperationsReader = new ObjectOperationsReader();
        }

        public SdSpeedProfileInfoCollectionResponse GetAvailableSpeedProfiles()
        {
            // No request body: null goes as the argument, and the handler's
            // GetAvailableSpeedProfiles path does not read it.
            var response = _communicator.Send(HandlerName, "GetAvailableSpeedProfiles", null);

            // The reply is Base64 text. It is decoded with the speed-profile reader into
            // SdSpeedProfileInfoCollectionResponse, the type the handler encoded.
            return CustomSerializer.Instance.DeserializeBase64<SdSpeedProfileInfoCollectionResponse>(_speedProfilesReader, response);
        }

        public SdSpeedProfileCollectionResponse GetSpeedProfiles(ObjectIdsRequest profilesIds)
        {
            // The whole id list travels as one Base64 string in the message argument, built with
            // the object-operations writer.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectOperationsWriter, profilesIds);

            var response = _communicator.Send(HandlerName, "GetSpeedProfiles", request);

            return CustomSerializer.Instance.DeserializeBase64<SdSpeedProfileCollectionResponse>(_speedProfilesReader, response);
        }

        /// <summary>
        /// Sends an ObjectIdRequest, so the handler's GetSpeedProfile case decodes it as a single
        /// id, not a list.
        /// </summary>
        public SdSpeedProfileResponse GetSpeedProfile(ObjectIdRequest profilesId)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectOperationsWriter, profilesId);

            var response = _communicator.Send(HandlerName, "GetSpeedProfile", request);

            return CustomSerializer.Instance.DeserializeBase64<SdSpeedProfileResponse>(_speedProfilesReader, response);
        }

        public SdSafetyProfileCollectionResponse GetAvailableSafetyProfiles()
        {
            var response = _communicator.Send(HandlerName, "GetAvailableSafetyProfiles", null);

            // Available and selected safety profiles share SdSafetyProfileCollectionResponse, so
            // both decode with the same reader and type.
            return CustomSerializer.Instance.DeserializeBase64<SdSafetyProfileCollectionResponse>(_safetyProfilesReader, response);
        }

        public SdSafetyProfileCollectionResponse GetSafetyProfiles(ObjectIdsRequest profilesIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectOperationsWriter, profilesIds);

            var response = _communicator.Send(HandlerName, "GetSafetyProfiles", request);

            return CustomSerializer.Instance.DeserializeBase64<SdSafetyProfileCollectionResponse>(_safetyProfilesReader, response);
        }

        public SdReportProfileCollectionResponse GetAvailableReportProfiles()
        {
            var response = _communicator.Send(HandlerName, "GetAvailableReportProfiles", null);

            return CustomSerializer.Instance.DeserializeBase64<SdReportProfileCollectionResponse>(_reportProfilesReader, response);
        }

        public SdReportProfileCollectionResponse GetReportProfiles(ObjectIdsRequest profilesIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectOperationsWriter, profilesIds);

            var response = _communicator.Send(HandlerName, "GetReportProfiles", request);

            return CustomSerializer.Instance.DeserializeBase64<SdReportProfileCollectionResponse>(_reportProfilesReader, response);
        }

        /// <summary>
        /// The id sent here is a unit id. The reply is decoded with the exclusion-periods reader
        /// into SdUnitExclusionPeriodsDtoCollectionResponse.
        /// </summary>
        public SdUnitExclusionPeriodsDtoCollectionResponse GetUnitExclusionPeriods(ObjectIdRequest unitId)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectOperationsWriter, unitId);

            var response = _communicator.Send(HandlerName, "GetUnitExclusionPeriods", request);

            return CustomSerializer.Instance.DeserializeBase64<SdUnitExclusionPeriodsDtoCollectionResponse>(_exclusionPeriodsReader, response);
        }
    }
}
