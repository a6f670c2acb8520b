/*
 * Models the JSON error body a token endpoint returns when authentication fails.
 */
using Newtonsoft.Json;

namespace Scout.Plugins.Core.Client.Login.Authenticators
{
	public class AuthenticationError
	{
		[JsonProperty("error")]
		public string Error { get; set; }

		[JsonProperty("error_description")]
		public string Description { get; set; }
	}
}
