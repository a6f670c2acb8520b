/*
 * Wraps one HttpClient behind IPlatformHttpClient. Every member forwards its arguments to the
 * HttpClient member of the same name and returns that call's task or value unchanged, with no
 * retries, headers or error handling added. The wrapper holds the client for its whole life and
 * releases it in Dispose, so an instance should be disposed once no further requests will be made.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Scout.Infrastructure.Net.PlatformHttp
{
	public class PlatformHttpClient : IPlatformHttpClient, IDisposable
    {
        /// <summary>
        /// Set once by a constructor and never replaced, so every call and DefaultRequestHeaders
        /// share one client and its connection state.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Creates and owns a fresh HttpClient with default settings.
        /// </summary>
        public PlatformHttpClient()
        {
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Accepts a preconfigured client, for example one built with a custom handler; a null
        /// argument throws ArgumentNullException.
        /// </summary>
        public PlatformHttpClient(HttpClient httpClient)
        {
            if (httpClient == null)
            {
                throw new ArgumentNullException("httpClient");
            }
            _httpClient = httpClient;
        }

        public HttpRequestHeaders DefaultRequestHeaders
        {
            get { return _httpClient.DefaultRequestHeaders; }
        }

        public Task<HttpResponseMessage> GetAsync(string requestUri)
        {
            return _httpClient.GetAsync(requestUri);
        }

        public Task<HttpResponseMessage> GetAsync(Uri requestUri)
        {
            return _httpClient.GetAsync(requestUri);
        }

        public Task<byte[]> GetByteArrayAsync(string requestUri)
        {
            return _httpClient.GetByteArrayAsync(requestUri);
        }

        public Task<byte[]> GetByteArrayAsync(Uri requestUri)
        {
            return _httpClient.GetByteArrayAsync(requestUri);
        }

        public Task<System.IO.Stream> GetStreamAsync(string requestUri)
        {
            return _httpClient.GetStreamAsync(requestUri);
        }

        public Task<System.IO.Stream> GetStreamAsync(Uri requestUri)
        {
            return _httpClient.GetStreamAsync(requestUri);
        }

        public Task<string> GetStringAsync(string requestUri)
        {
            return _httpClient.GetStringAsync(requestUri);
        }

        public Task<string> GetStringAsync(Uri requestUri)
        {
            return _httpClient.GetStringAsync(requestUri);
        }

        public Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content)
        {
            return _httpClient.PostAsync(requestUri, content);
        }

        public Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content)
        {
            return _httpClient.PostAsync(requestUri, content);
        }

        public Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content)
        {
            return _httpClient.PutAsync(requestUri, content);
        }

        public Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content)
        {
            return _httpClient.PutAsync(requestUri, content);
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            return _httpClient.SendAsync(request);
        }

        /// <summary>
        /// Cancels every request still running on the wrapped client, including requests started
        /// through other references to the same HttpClient.
        /// </summary>
        public void CancelPendingRequests()
        {
            _httpClient.CancelPendingRequests();
        }

        public Task<HttpResponseMessage> DeleteAsync(string requestUri)
        {
            return _httpClient.DeleteAsync(requestUri);
        }

        public Task<HttpResponseMessage> DeleteAsync(Uri requestUri)
        {
            return _httpClient.DeleteAsync(requestUri);
        }

        /// <summary>
        /// Disposes the wrapped client even when it came in through the constructor, so a caller
        /// that passed in a shared HttpClient cannot use it afterwards.
        /// </summary>
        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
