/*
 * Sends typed requests to one platform base address and turns the replies back into objects. Post,
 * Put and Delete run the request through Serialize and send it as a quoted JSON string, with an
 * optional ScoutAuthorization header. Get sends only that header. Each method then maps
 * authorization status codes to AuthenticationException, lets EnsureSuccessStatusCode reject other
 * failures, and passes any non-empty body to Deserialize. Both helpers check the registry filled
 * by RegisterCustomSerialization and otherwise use DataContractJsonSerializer, so a type should be
 * registered before its requests are sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Authentication;
using System.Text;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Net.PlatformHttp
{
	public class PlatformHttpProxy
	{
		/// <summary>
		/// Name of the header that carries the caller's authorization value; GetAsync puts it on
		/// the request, while the other methods put it on the body content.
		/// </summary>
		private const string ScoutAuthorizationHeader = "ScoutAuthorization";
		private readonly string _uri;
		protected readonly IPlatformHttpClient _httpClient;

		/// <summary>
		/// Keyed by the exact type T, so a registration for a base type is not used when a method
		/// is called with a derived type.
		/// </summary>
		private readonly Dictionary<Type, CustomSerialization>
			_customSerializations = new Dictionary<Type, CustomSerialization>();

		public PlatformHttpProxy(string uri, IPlatformHttpClient httpClient)
		{
			if (string.IsNullOrWhiteSpace(uri))
			{
				throw new ArgumentNullException("uri");
			}
			if (httpClient == null)
			{
				throw new ArgumentNullException("httpClient");
			}
			_uri = uri;
			_httpClient = httpClient;
		}

		/// <summary>
		/// Returns null for null input, which callers then wrap in quotes; any failure is logged
		/// and rethrown.
		/// </summary>
		private string Serialize<T>(T data)
		{
			if (data == null)
			{
				return null;
			}

			try
			{
				var dataType = typeof(T);
				if (_customSerializations.ContainsKey(dataType))
				{
					// The cast succeeds because RegisterCustomSerialization stores a
					// CustomSerialization<T>, which implements IPlatformHttpCustomSerializer<T>,
					// under typeof(T).
					var customSerializer = _customSerializations[dataType] as IPlatformHttpCustomSerializer<T>;
					if (customSerializer != null)
					{
						return customSerializer.Serialize(data);
					}
				}
				// Default path: the object is written as DataContract JSON into memory, and those
				// bytes pass through SerializedObject to become the string from ToBase64String.
				var jsonSerializer = new DataContractJsonSerializer(dataType);
				using (MemoryStream stream = new MemoryStream())
				{
					jsonSerializer.WriteObject(stream, data);
					return SerializedObject.FromByteArray(stream.ToArray())
						.ToBase64String();
				}
			}
			catch (IOException e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw;
			}
			catch (SerializationException e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw;
			}
			catch (Exception e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw;
			}
		}

		/// <summary>
		/// Empty or null input yields default(T); every exception is logged and surfaced to
		/// callers as a SerializationException.
		/// </summary>
		private T Deserialize<T>(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return default(T);
			}
			try
			{
				var dataType = typeof(T);
				if (_customSerializations.ContainsKey(dataType))
				{
					var customDeserializer = _customSerializations[dataType] as IPlatformHttpCustomSerializer<T>;
					if (customDeserializer != null)
					{
						return customDeserializer.Deserialize(data);
					}
				}
				// Without a custom reader, the response bytes are read directly as DataContract
				// JSON. Serialize, by contrast, passes its JSON through SerializedObject before
				// sending.
				using (MemoryStream stream = new MemoryStream(data))
				{
					return (T)(new DataContractJsonSerializer(typeof(T))).ReadObject(stream);
				}
			}
			catch (IOException e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw new SerializationException(e.Message, e);
			}
			catch (SerializationException e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw;
			}
			catch (Exception e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				throw new SerializationException(e.Message, e);
			}
		}

		public async Task<TOut> GetAsync<TOut>(string path, string scoutAuthorization = null)
		{
			Uri uri = new Uri(_uri + path);
			_httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json; charset=utf-8");

			// The authorization value goes on this request only, not on the shared defaults.
			// Unlike the other methods, it is added without a blank check.
			using (var response = await _httpClient.SendAsync(new HttpRequestMessage
			{
				Headers = { { ScoutAuthorizationHeader, scoutAuthorization } },
				RequestUri = uri,
				Method = HttpMethod.Get
			}))
			{
				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new AuthenticationException(
						string.Format("Ошибка авторизации во время выполнения запроса к платформе: {0}",
							response.ReasonPhrase));
				}
				// Only GET treats 409 Conflict and 403 Forbidden as an unavailable session; in
				// Post, Put and Delete these codes fall through to EnsureSuccessStatusCode.
				if (response.StatusCode == HttpStatusCode.Conflict || response.StatusCode == HttpStatusCode.Forbidden)
				{
					throw new AuthenticationException(
						string.Format("Ошибка авторизации во время выполнения запроса к платформе. Сессия недоступна: {0}",
							response.ReasonPhrase));
				}
				// Any other non-success code, such as 404 or 500, throws HttpRequestException
				// here, after the authorization checks above have run.
				response.EnsureSuccessStatusCode();
				var data = await response.Content.ReadAsByteArrayAsync();
				// An empty body returns default(TOut), for example null for a reference type or 0
				// for int, without calling Deserialize.
				if (data.Length == 0)
				{
					return default(TOut);
				}
				// Deserialize reports its failures as SerializationException, which this handler
				// maps to InvalidOperationException.
				try
				{
					return Deserialize<TOut>(data);
				}
				catch (SerializationException ex)
				{
					throw new InvalidOperationException(
						string.Format(
							"{0}: Не удалось десериализовать ответ от платформы, т.к. платформа передает некорректные данные. Проверьте состояние платформы.",
							uri), ex);
				}
			}
		}

		public async Task<TOut> PostAsync<TIn, TOut>(TIn request, string path, string scoutAuthorization = null)
		{
			var serializedString = Serialize(request);
			// The serialized text is sent as a JSON string literal, so a payload S becomes "S". A
			// null request produces a body of just two quote characters, because string.Format
			// writes null as empty.
			var content = new StringContent(string.Format("\"{0}\"", serializedString), Encoding.UTF8, "application/json");
			Uri uri = new Uri(_uri + path);
			// The header goes on the content's headers and is skipped for null, empty or
			// whitespace values.
			if (!string.IsNullOrWhiteSpace(scoutAuthorization))
			{
				content.Headers.Add(ScoutAuthorizationHeader, scoutAuthorization);
			}
			using (var response = await _httpClient.PostAsync(uri, content))
			{
				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new AuthenticationException(
						string.Format("Ошибка авторизации во время выполнения запроса к платформе: {0}",
							response.ReasonPhrase));
				}
				response.EnsureSuccessStatusCode();
				var data = await response.Content.ReadAsByteArrayAsync();
				if (data.Length == 0)
				{
					return default(TOut);
				}
				try
				{
					return Deserialize<TOut>(data);
				}
				catch (SerializationException ex)
				{
					throw new InvalidOperationException(
						string.Format(
							"{0}: Не удалось десериализовать ответ от платформы, т.к. платформа передает некорректные данные. Проверьте состояние платформы.",
							uri), ex);
				}
			}
		}

		public async Task<TOut> PutAsync<TIn, TOut>(TIn request, string path, string scoutAuthorization = null)
		{
			var serializedString = Serialize(request);
			var content = new StringContent(string.Format("\"{0}\"", serializedString), Encoding.UTF8, "application/json");
			if (!string.IsNullOrWhiteSpace(scoutAuthorization))
			{
				content.Headers.Add(ScoutAuthorizationHeader, scoutAuthorization);
			}
			Uri uri = new Uri(_uri + path);
			using (var response = await _httpClient.PutAsync(uri, content))
			{
				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new AuthenticationException(
						string.Format("Ошибка авторизации во время выполнения запроса к платформе: {0}",
							response.ReasonPhrase));
				}
				response.EnsureSuccessStatusCode();
				var data = await response.Content.ReadAsByteArrayAsync();
				if (data.Length == 0)
				{
					return default(TOut);
				}
				try
				{
					return Deserialize<TOut>(data);
				}
				catch (SerializationException ex)
				{
					throw new InvalidOperationException(
						string.Format(
							"{0}: Не удалось десериализовать ответ от платформы, т.к. платформа передает некорректные данные. Проверьте состояние платформы.",
							uri), ex);
				}
			}
		}

		public async Task<TOut> DeleteAsync<TIn, TOut>(TIn request, string path, string scoutAuthorization = null)
		{
			var serializedString = Serialize(request);
			var content = new StringContent(string.Format("\"{0}\"", serializedString), Encoding.UTF8, "application/json");
			if (!string.IsNullOrWhiteSpace(scoutAuthorization))
			{
				content.Headers.Add(ScoutAuthorizationHeader, scoutAuthorization);
			}
			Uri uri = new Uri(_uri + path);
			// DELETE is built by hand and sent through SendAsync because
			// IPlatformHttpClient.DeleteAsync takes only a URI and cannot carry the serialized
			// body.
			var httpMessage = new HttpRequestMessage(HttpMethod.Delete, uri) { Content = content };
			using (var response = await _httpClient.SendAsync(httpMessage))
			{
				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new AuthenticationException(
						string.Format("Ошибка авторизации во время выполнения запроса к платформе: {0}",
							response.ReasonPhrase));
				}
				response.EnsureSuccessStatusCode();
				var data = await response.Content.ReadAsByteArrayAsync();
				if (data.Length == 0)
				{
					return default(TOut);
				}
				try
				{
					return Deserialize<TOut>(data);
				}
				catch (SerializationException ex)
				{
					throw new InvalidOperationException(
						string.Format(
							"{0}: Не удалось десериализовать ответ от платформы, т.к. платформа передает некорректные данные. Проверьте состояние платформы.",
							uri), ex);
				}
			}
		}

        /// <summary>
        /// Adds a writer and reader pair for type T. The first registration for a type wins, and
        /// later calls for the same type are ignored without error.
        /// </summary>
        public void RegisterCustomSerialization<T>(ICustomWriter<T> writer, ICustomReader<T> reader)
        {
	        var serialization = new CustomSerialization<T>(writer, reader);
			if (_customSerializations.ContainsKey(serialization.Type))
	        {
		        return;
	        }
			_customSerializations[serialization.Type] = serialization;
        }

		/// <summary>
		/// Non-generic base class that lets one dictionary hold serializers for different T while
		/// exposing the type each one handles.
		/// </summary>
		private abstract class CustomSerialization
		{
			public Type Type { get; }

			protected CustomSerialization(Type type)
			{
				Type = type;
			}
		}

		private sealed class CustomSerialization<T> : CustomSerialization, IPlatformHttpCustomSerializer<T>
		{
			private readonly ICustomWriter<T> _binarySerializer;
			private readonly ICustomReader<T> _binaryDeserializer;

			public CustomSerialization(ICustomWriter<T> binarySerializer, ICustomReader<T> binaryDesrializer)
				: base(typeof(T))
			{
				_binarySerializer = binarySerializer;
				_binaryDeserializer = binaryDesrializer;
			}

			public string Serialize(T data)
			{
				var serializationResult = CustomSerializer.Instance.Serialize(_binarySerializer, data);
				// A null result from CustomSerializer becomes a null string, which the calling
				// methods then send as an empty quoted string.
				return serializationResult?.ToBase64String();
			}

			public T Deserialize(byte[] bytes)
			{
				// Treats the response bytes as UTF-8 text in the form produced by ToBase64String
				// and rebuilds the SerializedObject from it before the reader runs.
				var serializedObject = SerializedObject.FromBase64String(System.Text.Encoding.UTF8.GetString(bytes));
				return CustomSerializer.Instance.Deserialize<T>(_binaryDeserializer, serializedObject);
			}
		}

		public interface IPlatformHttpCustomSerializer<T>
		{
			string Serialize(T data);

			T Deserialize(byte[] bytes);
		}
	}
}
