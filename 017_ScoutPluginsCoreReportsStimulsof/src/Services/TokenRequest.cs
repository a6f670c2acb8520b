using Newtonsoft.Json;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
	/// Тело запроса для получения токена
	/// </summary>
	public class TokenRequest
	{
		/// <summary>
		/// Получение или установка типа запроса
		/// </summary>
		[JsonProperty("grant_type")]
		public string GrantType { get; } = "password";

		/// <summary>
		/// Получение или установка локали
		/// </summary>
		[JsonProperty("locale")]
		public string Locale { get; set; }

		/// <summary>
		/// Получение или установка пароля
		/// </summary>
		[JsonProperty("password")]
		public string Password { get; set; }

		/// <summary>
		/// Получение или установка имени пользователя
		/// </summary>
		[JsonProperty("username")]
		public string Username { get; set; }

		/// <summary>
		/// Получение или установка временной зоны
		/// </summary>
		[JsonProperty("zoneinfo")]
		public string ZoneInfo { get; set; }
	}
}
