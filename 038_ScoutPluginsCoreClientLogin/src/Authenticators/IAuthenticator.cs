/*
 * Obtains a session cookie either fresh, for a time zone, or from a refresh token.
 */
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.TimeZone;

namespace Scout.Plugins.Core.Client.Login.Authenticators
{
	public interface IAuthenticator
	{
		SessionCookie Authenticate(ScoutTimeZoneInfo timeZone);
		SessionCookie RefreshToken(string token);
	}
}
