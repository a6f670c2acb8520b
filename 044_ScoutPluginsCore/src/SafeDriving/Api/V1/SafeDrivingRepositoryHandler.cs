/*
 * Serves safe-driving repository queries that arrive as communicator messages. Handle picks a
 * private method by the message's method name. That method decodes the string argument into an
 * ObjectIdRequest or ObjectIdsRequest when it needs one, calls the wrapped
 * ISafeDrivingServerRepository, and encodes the response as Base64 text with the writer for that
 * profile family. The serializers are built once in the constructor and shared by every call on
 * the instance. Each of the eight method names that SafeDrivingServerRepositoryProxy sends has a
 * matching case below.
 */
using System;
using Scout.Infrastructure.Net.Communication;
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
    public class SafeDrivingRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// Keep this equal to SafeDrivingServerRepositoryProxy.HandlerName, the name the proxy
        /// passes to Send as the target of its requests.
        /// </summary>
        public const string HandlerName = "SafeDrivingRepository";

        /// <summary>
        /// Every answer comes from this repository; the handler only converts between message
        /// strings and request or response objects.
        /// </summary>
        private readonly ISafeDrivingServerRepository _safeDrivingServerRepository;

        /// <summary>
        /// Each profile family has its own writer, which the matching method below uses to encode
        /// that family's response.
        /// </summary>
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

        public SafeDrivingRepositoryHandler(ISafeDrivingServerRepository safeDrivingServerRepository)
        {
            // Checked first, so a missing repository fails at construction rather than on the
            // first message handled.
            if (safeDrivingServerRepository == null)
                throw new ArgumentNullException("safeDrivingServerRepository");

            _safeDrivingServerRepository = safeDrivingServerRepository;

            // Serializers are created once here and reused for every message this instance
            // handles.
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

        /// <summary>
        /// Returns the Base64-encoded response for a recognised method name, or null when
        /// message.Method matches no case.
        /// </summary>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // String switch labels match exactly and are case-sensitive, so "getspeedprofiles"
            // would fall through to the null return.
            switch (message.Method)
            {
                case "GetAvailableSpeedProfiles":
                    return GetAvailableSpeedProfiles();
                case "GetSpeedProfiles":
                    return GetSpeedProfiles(message.Argument);
                case "GetSpeedProfile":
                    return GetSpeedProfile(message.Argument);
                case "GetAvailableSafetyProfiles":
                    return GetAvailableSafetyProfiles();
                case "GetSafetyProfiles":
                    return GetSafetyProfiles(message.Argument);
                case "GetAvailableReportProfiles":
                    return GetAvailableReportProfiles();
                case "GetReportProfiles":
                    return GetReportProfiles(message.Argument);
                case "GetUnitExclusionPeriods":
                    return GetUnitExclusionPeriods(message.Argument);
            }
            return null;
        }

        /// <summary>
        /// Takes no argument: the proxy sends null as the argument for this call.
        /// </summary>
        private string GetAvailableSpeedProfiles()
        {
            var response = _safeDrivingServerRepository.GetAvailableSpeedProfiles();

            return CustomSerializer.Instance.SerializeBase64<SdSpeedProfileInfoCollectionResponse>(_speedProfilesWriter, response);
        }

        private string GetSpeedProfiles(string argument)
        {
            // The argument holds an ObjectIdsRequest that the proxy serialized with the
            // object-operations writer, so it is decoded with the object-operations reader before
            // the repository call.
            var request = CustomSerializer.Instance.Deserialize<ObjectIdsRequest>(_objectOperationsReader, argument);

            var response = _safeDrivingServerRepository.GetSpeedProfiles(request);

            // Encoded with the speed-profile writer; the proxy decodes this reply with the
            // speed-profile reader into the same type.
            return CustomSerializer.Instance.SerializeBase64<SdSpeedProfileCollectionResponse>(_speedProfilesWriter, response);
        }

        private string GetSpeedProfile(string argument)
        {
            // The single-id variant decodes an ObjectIdRequest rather than an ObjectIdsRequest, so
            // the argument must hold a serialized single id.
            var request = CustomSerializer.Instance.Deserialize<ObjectIdRequest>(_objectOperationsReader, argument);

            var response = _safeDrivingServerRepository.GetSpeedProfile(request);

            return CustomSerializer.Instance.SerializeBase64<SdSpeedProfileResponse>(_speedProfilesWriter, response);
        }

        private string GetAvailableSafetyProfiles()
        {
            var response = _safeDrivingServerRepository.GetAvailableSafetyProfiles();

            // Available safety profiles use the same SdSafetyProfileCollectionResponse type as
            // GetSafetyProfiles, whereas available speed profiles have their own info-collection
            // type.
            return CustomSerializer.Instance.SerializeBase64<SdSafetyProfileCollectionResponse>(_safetyProfilesWriter, response);
        }

        private string GetSafetyProfiles(string argument)
        {
            var request = CustomSerializer.Instance.Deserialize<ObjectIdsRequest>(_objectOperationsReader, argument);

            var response = _safeDrivingServerRepository.GetSafetyProfiles(request);

            return CustomSerializer.Instance.SerializeBase64<SdSafetyProfileCollectionResponse>(_safetyProfilesWriter, response);
        }

        private string GetAvailableReportProfiles()
        {
            var response = _safeDrivingServerRepository.GetAvailableReportProfiles();

            return CustomSerializer.Instance.SerializeBase64<SdReportProfileCollectionResponse>(_reportProfilesWriter, response);
        }

        private string GetReportProfiles(string argument)
        {
            var request = CustomSerializer.Instance.Deserialize<ObjectIdsRequest>(_objectOperationsReader, argument);

            var response = _safeDrivingServerRepository.GetReportProfiles(request);

            return CustomSerializer.Instance.SerializeBase64<SdReportProfileCollectionResponse>(_reportProfilesWriter, response);
        }

        private string GetUnitExclusionPeriods(string argument)
        {
            // The proxy fills this ObjectIdRequest from its unitId parameter, so here the id names
            // a unit, not a profile.
            var request = CustomSerializer.Instance.Deserialize<ObjectIdRequest>(_objectOperationsReader, argument);

            var response = _safeDrivingServerRepository.GetUnitExclusionPeriods(request);

            // Exclusion periods use their own writer, matching the exclusion-periods reader the
            // proxy decodes with.
            return CustomSerializer.Instance.SerializeBase64<SdUnitExclusionPeriodsDtoCollectionResponse>(_exclusionPeriodsWriter, response);
        }
    }
}
