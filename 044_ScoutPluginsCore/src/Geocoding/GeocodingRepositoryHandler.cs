/*
 * Serves geocoding calls that arrive as communicator messages. Handle picks a method by
 * message.Method, and the chosen method decodes the base64 argument with GeocodingReader, asks the
 * wrapped IGeocodingRepository, and returns the result encoded back to base64. GetLocationAddress
 * is answered in the legacy form, with only the address text inside a GeocodingObsoleteResponse.
 * The other four methods return the repository response as it is.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Geocoding.Serialization;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// GeocodingRepositoryProxy declares the same text and passes it as the handler name on
        /// every Send.
        /// </summary>
        public const string HandlerName = "GeoCodingRepository";

        private readonly IGeocodingRepository _geoCodingRepository;
        private readonly GeocodingWriter _geocodingWriter;
        private readonly GeocodingObsoleteWriter _geocodingObsoleteWriter;
        private readonly GeocodingReader _geocodingReader;

        public GeocodingRepositoryHandler(
            IGeocodingRepository geoCodingRepository)
        {
            // A repository is required, and failing early here keeps every later call from meeting
            // a null.
            if (geoCodingRepository == null)
                throw new ArgumentNullException("geoCodingRepository");            
            _geoCodingRepository = geoCodingRepository;
            _geocodingReader = new GeocodingReader();
            _geocodingWriter = new GeocodingWriter();
            _geocodingObsoleteWriter = new GeocodingObsoleteWriter();
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A null message, or a method name that matches no case below, yields null instead of
            // an error.
            if (message == null)
                return null;

            switch (message.Method)
            {
                case MethodNames.GetLocationAddress:
                    return GetAddressObsolete(message.Argument);

                case MethodNames.GetAddress:
                    return GetAddress(message.Argument);

                case MethodNames.GetAddressText:
                    return GetAddressText(message.Argument);

                case MethodNames.GetMassAddress:
                    return GetMassAddress(message.Argument);

                case MethodNames.GetMassAddressText:
                    return GetMassAddressText(message.Argument);

                default:
                    return null;
            }
        }

        private string GetAddressObsolete(string argument)
        {
            // Both single-lookup paths decode a GeocodingRequest. If decoding gives null, the call
            // ends with null and the repository is not called.
            var request = CustomSerializer.Instance.DeserializeBase64<GeocodingRequest>(_geocodingReader, argument);
            if (request == null)
                return null;

            var response = _geoCodingRepository.GetAddress(request);

            // The legacy reply keeps only the text. It is used when the lookup succeeded and both
            // Address and its AddressText are present; otherwise the empty string is sent, so the
            // legacy response never carries a null address.
            var responseString = response.IsSuccessfull && response.Address != null && !string.IsNullOrEmpty(response.Address.AddressText) ? response.Address.AddressText : string.Empty;

            var obsoleteResponse = new GeocodingObsoleteResponse(responseString);
            // Encoded with the obsolete writer, which writes only the Address string.
            return CustomSerializer.Instance.SerializeBase64(_geocodingObsoleteWriter, obsoleteResponse);
        }

        private string GetAddress(string argument)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GeocodingRequest>(_geocodingReader, argument);
            if (request == null)
                return null;

            var response = _geoCodingRepository.GetAddress(request);
            // Whatever the repository returns, including a failed response, is encoded as it is.
            return CustomSerializer.Instance.SerializeBase64(_geocodingWriter, response);
        }

        private string GetAddressText(string argument)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GeocodingRequest>(_geocodingReader, argument);
            if (request == null)
                return null;

            var response = _geoCodingRepository.GetAddressText(request);
            return CustomSerializer.Instance.SerializeBase64(_geocodingWriter, response);
        }

        private string GetMassAddress(string argument)
        {
            // Mass requests are decoded as GeocodingMassRequest and passed through whole, because
            // this handler does no chunking of its own.
            var request = CustomSerializer.Instance.DeserializeBase64<GeocodingMassRequest>(_geocodingReader, argument);
            if (request == null)
                return null;

            var response = _geoCodingRepository.GetMassAddress(request);
            return CustomSerializer.Instance.SerializeBase64(_geocodingWriter, response);
        }

        private string GetMassAddressText(string argument)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GeocodingMassRequest>(_geocodingReader, argument);
            if (request == null)
                return null;
            
            var response = _geoCodingRepository.GetMassAddressText(request);
            return CustomSerializer.Instance.SerializeBase64(_geocodingWriter, response);
        }
    }
}
