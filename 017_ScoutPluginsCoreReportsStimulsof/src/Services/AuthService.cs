using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
	/// Реализация контроллера доступа к Stimulsoft API.
	/// </summary>
	public class AuthService : IAuthService
    {
        private readonly TokenRequest _tokenRequest;
        private string _accessToken;
        private string _refreshToken;
        private readonly string _tokenEndpoint;
        private readonly Guid _clientId;
        private readonly string _clientSecret;

        /// <summary>
		/// Initialize new instance of <see cref="AuthService"/> class.
		/// </summary>
		/// <param name="tokenEndpoint">Token endpoint.</param>
        public AuthService(string tokenEndpoint, Guid clientId, string clientSecret, string login, string pass)
        {
            // Only the endpoint is required; the client secret, login and password may be null.
            if (tokenEndpoint == null)
                throw new ArgumentNullException(nameof(tokenEndpoint));
            _tokenEndpoint = tokenEndpoint;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _tokenRequest = new TokenRequest()
            {
                Username = login,
                Password = pass,
                Locale = "ru-RU",
                ZoneInfo = "Europe/Moscow"
            };
            // Sets the process-wide TLS protocols for all ServicePointManager connections, not
            // only this service.
            ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls |
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;
        }

        /// <summary>
		/// Получение токена доступа к Stimulsoft API.
		/// </summary>
		/// <param name="cancellationToken">Токен отмены.</param>
		/// <param name="refresh">Признак необходимости обновления.</param>
		/// <returns>Токен доступа, если запрос был успешен, иначе — null.</returns>
		public async Task<string> GetTokenAsync(CancellationToken cancellationToken, bool refresh)
        {
            if (_tokenRequest == null)
                return null;
            // A held token is reused; a refresh tries the refresh token first and falls back to
            // a full authorization, which leaves null when the server refuses.
            if (_accessToken == null || refresh)
            {
                if (!refresh || !await RefreshTokensAsync(_tokenEndpoint, cancellationToken).ConfigureAwait(false))
                    await AuthorizeAsync(_tokenEndpoint, cancellationToken).ConfigureAwait(false);
            }
            return _accessToken;
        }

        /// <summary>
		/// Выполнение запроса к API Stimulsoft.
		/// </summary>
		/// <param name="authAddress">Auth address.</param>
		/// <param name="content">Содержимое запроса.</param>
		/// <param name="cancellationToken">Токен отмены.</param>
		/// <returns>Результат выполнения запроса.</returns>
		private async Task<TokenResponse> RequestAsync(string authAddress, IDictionary<string, string> content, CancellationToken cancellationToken)
        {
            using (var httpClient = new HttpClient())
            using (var request = CreateAndPrepareHttpReuqest(authAddress, content))
            {
                // The client itself is identified by its id and secret in the Basic scheme.
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", EncodeCredentials(_clientId.ToString(), _clientSecret));
                using (var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                        return null;
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<TokenResponse>(json);
                }
            }
        }

        /// <summary>
		/// Создание и подготовка запроса к выполнению.
		/// </summary>
		/// <param name="requestAddress">Адрес запроса.</param>
		/// <param name="content">Содержимое запроса.</param>
		/// <returns>Запрос к выполнению.</returns>
		private static HttpRequestMessage CreateAndPrepareHttpReuqest(
		    string requestAddress,
		    IDictionary<string, string> content)
		{
		    // new Uri throws UriFormatException if requestAddress is not an absolute URI.
		    return new HttpRequestMessage
		    {
		        Method = HttpMethod.Post,
		        RequestUri = new Uri(requestAddress),
		        Content = new FormUrlEncodedContent(content)
		    };
		}

		/// <summary>
		/// Кодирование данных пользователя в строку авторизации.
		/// </summary>
		/// <param name="username">Имя пользователя.</param>
		/// <param name="password">Пароль пользователя.</param>
		/// <returns>Закодированная строка.</returns>
		private static string EncodeCredentials(string username, string password)
		{
		    // Produces the Basic scheme value "user:pass" in Base64; a null part becomes empty,
		    // e.g. ("a", null) encodes "a:".
		    return Convert.ToBase64String(Encoding.UTF8.GetBytes(
		        $"{username ?? string.Empty}:{password ?? string.Empty}"));
		}

		/// <summary>
		/// Открытие сессии и последующая авторизация на сервере получения токена.
		/// </summary>
		/// <param name="requestAddress">Адрес запроса.</param>
		/// <param name="cancellationToken">Токен отмены.</param>
		/// <returns>Результат выполнения операции: true — запрос был выполнен успешно, иначе — false.</returns>
		private async Task<bool> AuthorizeAsync(string requestAddress, CancellationToken cancellationToken)
		{
		    if (_tokenRequest == null)
                return false;
			var content = ConvertToForm(_tokenRequest);
			var response = await RequestAsync(requestAddress, content, cancellationToken).ConfigureAwait(false);
			if (response != null)
			{
				// Both tokens are replaced together so the access and refresh tokens always come
				// from the same response.
				_accessToken = response.AccessToken;
				_refreshToken = response.RefreshToken;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Обновление токенов, выполнение запроса обновления токенов.
		/// </summary>
		/// <param name="requestAddress">Адрес запроса.</param>
		/// <param name="cancellationToken">Токен остановки.</param>
		/// <returns>Результат выполнения запроса: true — выполнение прошло без ошибок, обновленные токены получены.</returns>
		private async Task<bool> RefreshTokensAsync(string requestAddress, CancellationToken cancellationToken)
		{
		    // Without a refresh token a full authorization is needed, so false is returned rather
		    // than sending an empty token.
		    if (string.IsNullOrEmpty(_refreshToken))
		    {
		        return false;
		    }
		    var refreshTokenRequest = new RefreshTokenRequest
		    {
		        RefreshToken = _refreshToken,
		        ZoneInfo = _tokenRequest.ZoneInfo,
		        Locale = _tokenRequest.Locale
		    };
			var content = ConvertToForm(refreshTokenRequest);
			var response = await RequestAsync(requestAddress, content, cancellationToken).ConfigureAwait(false);
			if (response == null)
				return false;
			_accessToken = response.AccessToken;
            _refreshToken = response.RefreshToken;
            return true;
        }

        /// <summary>
		/// Преобразование объекта в элемент формы.
		/// </summary>
		/// <typeparam name="T">Параметр преобразуемого элемента.</typeparam>
		/// <param name="obj">Преобразуемый элемент.</param>
		/// <returns>Элемент формы.</returns>
		private static Dictionary<string, string> ConvertToForm<T>(T obj)
		{
	        // Only properties marked JsonProperty become form fields, keyed by the JSON name, e.g.
	        // Username becomes "username".
	        return typeof(T)
                .GetProperties().
	            Where(x => Attribute.IsDefined(x, typeof(JsonPropertyAttribute)))
	            .ToDictionary(property =>
	                    {
	                        var attribute = (JsonPropertyAttribute)Attribute.GetCustomAttribute(property,
	                            typeof(JsonPropertyAttribute));
	                        return attribute.PropertyName;
	                    },
	                property => property.GetValue(obj, null).ToString());
		}
    }
}
