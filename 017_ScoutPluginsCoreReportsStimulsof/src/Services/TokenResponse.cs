using Newtonsoft.Json;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
	/// Json Ответ на запрос получения токена
	/// </summary>
	public class TokenResponse
	{
		/// <summary>
		/// Получение или установка токена доступа
		/// </summary>
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		/// <summary>
		/// Получение или установка срока действия токена
		/// </summary>
		[JsonProperty("expires_in")]
		public int ExpiresIn { get; set; }

		/// <summary>
		/// Получение или установка токена обновления
		/// </summary>
		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		/// <summary>
		/// Получение или установка типа токена
		/// </summary>
		[JsonProperty("token_type")]
		public string TokenType { get; set; }

		/// <summary>
		/// Получение или установка адреса сервера приложений, выданного вместе с токеном
		/// </summary>
		[JsonProperty("app_server_host")]
		public string AppServerHost { get; set; }
	}
}
