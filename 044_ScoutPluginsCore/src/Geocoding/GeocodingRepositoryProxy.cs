/*
 * Client side of the communicator geocoding channel. Each IGeocodingRepository call is encoded to
 * base64 with GeocodingWriter and sent under HandlerName with a method name, and the reply is
 * decoded with GeocodingReader. Single lookups make one Send. Mass lookups split the locations
 * into chunks of at most MaxChunkSize, send one message per chunk in order, and join the returned
 * items into one response, which fails as a whole if any chunk fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Geocoding.Serialization;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingRepositoryProxy : IGeocodingRepository
    {
        public const string HandlerName = "GeoCodingRepository";

        private readonly ICommunicator _communicator;
        private readonly GeocodingWriter _geocodingWriter;
        private readonly GeocodingReader _geocodingReader;
        /// <summary>
        /// Upper bound on the number of locations in each mass message. For example, 2500 locations
        /// give chunks starting at 0, 1000 and 2000, with sizes 1000, 1000 and 500.
        /// </summary>
        private const int MaxChunkSize = 1000;

        public GeocodingRepositoryProxy(ICommunicator communicator)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            
            _communicator = communicator;
            _geocodingWriter = new GeocodingWriter();
            _geocodingReader = new GeocodingReader();
        }

        public GeocodingAddressResponse GetAddress(GeocodingRequest request)
        {
             var argument = CustomSerializer.Instance.SerializeBase64(_geocodingWriter, request);
             var responseString = _communicator.Send(HandlerName, MethodNames.GetAddress, argument);
             // A null reply from Send is returned as null, not as a failed response object.
             if (responseString == null)
                 return null;

             var response = CustomSerializer.Instance.DeserializeBase64<GeocodingAddressResponse>(_geocodingReader, responseString);
             return response;
        }

        public GeocodingAddressTextResponse GetAddressText(GeocodingRequest request)
        {
            var argument = CustomSerializer.Instance.SerializeBase64(_geocodingWriter, request);
           
            var responseString = _communicator.Send(HandlerName, MethodNames.GetAddressText, argument);

            if (responseString == null)
                return null;

            var response = CustomSerializer.Instance.DeserializeBase64<GeocodingAddressTextResponse>(_geocodingReader, responseString);

            return response;
        }

        public GeocodingAddressMassResponse GetMassAddress(GeocodingMassRequest request)
        {
            // Input checks come first. A null request gives null, null Locations gives a failed
            // response with error text, and an empty array gives a successful empty result without
            // any Send.
            if (request == null)
                return null;
            if (request.Locations == null)
                return new GeocodingAddressMassResponse(false, "Null request", null);
            if (request.Locations.Length == 0)
                return new GeocodingAddressMassResponse(true, null, new GeocodingAddressData[0]);

            // process by chunks
            var success = true;
            string errorText = null;

            int totalCount = request.Locations.Length;
            var allAddresses = new List<GeocodingAddressData>(totalCount);
                        
            // Chunks are sent one after another, so results are appended chunk by chunk in the
            // order the locations were given.
            for (int i = 0; i < request.Locations.Length; i += MaxChunkSize)
            {
                // The last chunk takes whatever is left: with 2500 locations, i reaches 2000 and
                // count is Math.Min(500, 1000) = 500.
                int count = Math.Min(totalCount - i, MaxChunkSize);
                var chunk = new Scout.Infrastructure.Geo.Location[count];
                // Each chunk is copied into its own array, so the request sent covers only that
                // slice.
                Array.Copy(request.Locations, i, chunk, 0, count);

                var chunkRequest = new GeocodingMassRequest(chunk);
                var chunkRequestString = CustomSerializer.Instance.SerializeBase64(_geocodingWriter, chunkRequest);
                var chunkResponseString = _communicator.Send(HandlerName, MethodNames.GetMassAddress, chunkRequestString);

                // A missing or undecodable reply aborts the whole call at once, dropping any
                // addresses already gathered from earlier chunks.
                if (chunkResponseString == null)
                    return new GeocodingAddressMassResponse(false, "Null server response", null);

                var chunkResponse = CustomSerializer.Instance.DeserializeBase64<GeocodingAddressMassResponse>(_geocodingReader, chunkResponseString);
                if (chunkResponse == null)
                    return new GeocodingAddressMassResponse(false, "Null server response", null);
                // A failed chunk stops the loop. Its ErrorText is kept when present, so a failure
                // without text yields a failed response whose ErrorText is null.
                if (!chunkResponse.IsSuccessfull)
                {
                    if (chunkResponse.ErrorText != null)
                        errorText = chunkResponse.ErrorText;
                    success = false;
                    break;
                }
                // A successful chunk that has no Addresses array is also treated as a failure,
                // with a fixed error text.
                if (chunkResponse.Addresses == null)
                {
                    success = false;
                    errorText = "Null server addresses response";
                    break;
                }

                allAddresses.AddRange(chunkResponse.Addresses);
            }

            // Addresses are returned only on full success. After any break the result holds null,
            // not the partial list.
            return new GeocodingAddressMassResponse(success, errorText, success ? allAddresses.ToArray() : null);
        }

        /// <summary>
        /// Same checks and chunked flow as GetMassAddress, but for text-only items and the
        /// GetMassAddressText method.
        /// </summary>
        public GeocodingAddressTextMassResponse GetMassAddressText(GeocodingMassRequest request)
        {
            if (request == null)
                return null;
            if (request.Locations == null)
                return new GeocodingAddressTextMassResponse(false, "Null request", null);
            if (request.Locations.Length == 0)
                return new GeocodingAddressTextMassResponse(true, null, new GeocodingAddressTextData[0]);

            // process by chunks
            var success = true;
            string errorText = null;

            int totalCount = request.Locations.Length;
            var allAddresses = new List<GeocodingAddressTextData>(totalCount);

            for (int i = 0; i < request.Locations.Length; i += MaxChunkSize)
            {
                int count = Math.Min(totalCount - i, MaxChunkSize);
                var chunk = new Scout.Infrastructure.Geo.Location[count];
                Array.Copy(request.Locations, i, chunk, 0, count);

                var chunkRequest = new GeocodingMassRequest(chunk);
                var chunkRequestString = CustomSerializer.Instance.SerializeBase64(_geocodingWriter, chunkRequest);
               
                var chunkResponseString = _communicator.Send(HandlerName, MethodNames.GetMassAddressText, chunkRequestString);

                if (chunkResponseString == null)
                    return new GeocodingAddressTextMassResponse(false, "Null server response", null);

                var chunkResponse = CustomSerializer.Instance.DeserializeBase64<GeocodingAddressTextMassResponse>(_geocodingReader, chunkResponseString);
                if (chunkResponse == null)
                    return new GeocodingAddressTextMassResponse(false, "Null server response", null);
                if (!chunkResponse.IsSuccessfull)
                {
                    if (chunkResponse.ErrorText != null)
                        errorText = chunkResponse.ErrorText;
                    success = false;
                    break;
                }
                if (chunkResponse.Addresses == null)
                {
                    success = false;
                    errorText = "Null server addresses response";
                    break;
                }

                allAddresses.AddRange(chunkResponse.Addresses);
            }

            return new GeocodingAddressTextMassResponse(success, errorText, success ? allAddresses.ToArray() : null);
        }
    }
}
