using Newtonsoft.Json;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    /// <summary>
	/// Json запрос для получения обновленного токена
	/// </summary>
	public class RefreshTokenRequest
	{
		/// <summary>
		/// Получение или установка типа запроса
		/// </summary>
		[JsonProperty("grant_type")]
		public string GrantType { get; } = "refresh_token";

		/// <summary>
		/// Получение или установка локали
		/// </summary>
		[JsonProperty("locale")]
		public string Locale { get; set; }

		/// <summary>
		/// Получение или установка обновляющегося токена
		/// </summary>
		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		/// <summary>
		/// Получение или установка временной зоны
		/// </summary>
		[JsonProperty("zoneinfo")]
		public string ZoneInfo { get; set; }
	}
}
