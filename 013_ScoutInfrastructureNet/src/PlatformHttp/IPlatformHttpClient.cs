/*
 * Declares the HTTP operations the rest of the code relies on, mirroring the request methods of
 * System.Net.Http.HttpClient so that callers such as PlatformHttpProxy can work against this
 * contract instead of a concrete client.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Scout.Infrastructure.Net.PlatformHttp
{
	public interface IPlatformHttpClient
	{
		/// <summary>
		/// In PlatformHttpClient these are the wrapped HttpClient's defaults, so a header added
		/// here goes on every later request.
		/// </summary>
		System.Net.Http.Headers.HttpRequestHeaders DefaultRequestHeaders { get; }

		Task<HttpResponseMessage> GetAsync(string requestUri);

		Task<HttpResponseMessage> GetAsync(Uri requestUri);

		Task<byte[]> GetByteArrayAsync(string requestUri);

		Task<byte[]> GetByteArrayAsync(Uri requestUri);

		Task<Stream> GetStreamAsync(string requestUri);

		Task<Stream> GetStreamAsync(Uri requestUri);

		Task<string> GetStringAsync(string requestUri);

		Task<string> GetStringAsync(Uri requestUri);

		Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content);

		Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content);

		Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content);

		Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content);

		Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);

		void CancelPendingRequests();

		Task<HttpResponseMessage> DeleteAsync(string requestUri);

		Task<HttpResponseMessage> DeleteAsync(Uri requestUri);
	}
}
