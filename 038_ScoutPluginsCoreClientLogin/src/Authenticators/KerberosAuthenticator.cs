/*
 * Logs a desktop client in against a token endpoint with the current Windows credentials and turns
 * the issued tokens into a session cookie. Authenticate and RefreshToken each post a form-encoded
 * grant to the relative path "token" under the base URI and read the response body. On any failure
 * they return an unauthenticated cookie that carries the server's error_description when that
 * parses. On success they pass host, access token and refresh token to GetSessionCookie, which
 * opens a connection to the returned app server and asks it for the current user. Every network
 * call blocks the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.CoreHttpRepositories;

using Newtonsoft.Json;

using Scout.Plugins.Core.Reports.Stimulsoft.Services;


namespace Scout.Plugins.Core.Client.Login.Authenticators
{
	public class KerberosAuthenticator : IAuthenticator
	{
		/// <summary>
		/// Sent as client_id with every grant and stamped into the ClientInfo of the resulting
		/// session.
		/// </summary>
		private readonly Guid _clientId;
		private readonly Uri _authenticationUri;

		/// <summary>
		/// Only baseUri is checked; any Guid, including an empty one, is accepted as the client id.
		/// </summary>
		public KerberosAuthenticator(Uri baseUri, Guid clientId)
		{
			if (baseUri == null)
				throw new ArgumentNullException("baseUri");

			_clientId = clientId;
			_authenticationUri = baseUri;
		}

		public Uri BaseUri
		{
			get { return _authenticationUri; }
		}

		public SessionCookie Authenticate(ScoutTimeZoneInfo timeZone)
		{
			// UseDefaultCredentials makes the handler answer an authentication challenge with the
			// current Windows user, so no password goes into the form.
			var httpClientHandler = new HttpClientHandler()
			{
				AllowAutoRedirect = true,
				UseDefaultCredentials = true
			};

			var content = new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string, string>("grant_type", "ForwardKerberos"),
				new KeyValuePair<string, string>("client_id", _clientId.ToString()),
				new KeyValuePair<string, string>("client_timezone", timeZone?.OlsonId),
			};

			using (var httpClient = new HttpClient(httpClientHandler))
			{
				httpClient.BaseAddress = BaseUri;

				// Holds the response body whatever the status, so the success path parses tokens
				// from it and the catch parses an error from it.
				string errorResponse = string.Empty;
				TokenResponse tokenResponse;

				try
				{
					var msg = SendAuthRequest(httpClient, content);
					errorResponse = msg?.Content?.ReadAsStringAsync().Result;

					// A 400 triggers exactly one repeat of the same request. A second 400 or any
					// other non-success status reaches EnsureSuccessStatusCode and goes into the
					// catch.
					if (msg.StatusCode == HttpStatusCode.BadRequest)
					{
						msg = SendAuthRequest(httpClient, content);
						errorResponse = msg?.Content?.ReadAsStringAsync().Result;
					}

					msg.EnsureSuccessStatusCode();
				}
				catch (Exception e)
				{
					AuthenticationError authenticationError = null;
					if (!string.IsNullOrEmpty(errorResponse))
					{
						try
						{
							// A body that is not valid JSON is swallowed here, which leaves
							// BlockingDescription null.
							authenticationError = JsonConvert.DeserializeObject<AuthenticationError>(errorResponse);
						}
						catch (JsonException)
						{
						}
					}
					LogManager.ExceptionLog.Error(e);

					// Failure is reported as a cookie, not an exception; the original exception
					// only reaches the log.
					return new SessionCookie
					{
						IsAuthenticated = false,
						IsAuthorized = false,
						BlockingDescription = authenticationError?.Description
					};
				}

				// This runs outside the try, so malformed token JSON, or a failure inside
				// GetSessionCookie, propagates to the caller instead of yielding an
				// unauthenticated cookie.
				tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(errorResponse);

				return GetSessionCookie(tokenResponse.AppServerHost, tokenResponse.AccessToken, tokenResponse.RefreshToken);
			}
		}

		public SessionCookie RefreshToken(string refreshToken)
		{
			// Without a token no request is sent, and a default SessionCookie is returned.
			if (string.IsNullOrEmpty(refreshToken))
				return new SessionCookie();

			var content = new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string, string>("grant_type", "refresh_token"),
				new KeyValuePair<string, string>("refresh_token", refreshToken),
				new KeyValuePair<string, string>("client_id", _clientId.ToString())
			};

			// The handler here is the default one: unlike Authenticate, no Windows credentials are
			// attached, so the request carries only the refresh token and the client id.
			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.BaseAddress = BaseUri;

				string errorResponse = string.Empty;
				TokenResponse tokenResponse;

				try
				{
					// Passing refresh adds the AuthenticatedRequest header. Unlike Authenticate,
					// this path has no retry on 400.
					var msg = SendAuthRequest(httpClient, content, true);
					errorResponse = msg?.Content?.ReadAsStringAsync().Result;

					msg.EnsureSuccessStatusCode();
				}
				catch (Exception e)
				{
					AuthenticationError authenticationError = null;
					if (!string.IsNullOrEmpty(errorResponse))
					{
						try
						{
							authenticationError = JsonConvert.DeserializeObject<AuthenticationError>(errorResponse);
						}
						catch (JsonException)
						{
						}
					}
					LogManager.ExceptionLog.Error(e);

					return new SessionCookie
					{
						IsAuthenticated = false,
						IsAuthorized = false,
						BlockingDescription = authenticationError?.Description
					};
				}

				tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(errorResponse);

				return GetSessionCookie(tokenResponse.AppServerHost, tokenResponse.AccessToken, tokenResponse.RefreshToken);
			}
		}

		/// <summary>
		/// Posts the form to "token" relative to BaseAddress and blocks until the response arrives.
		/// Headers go into the client's defaults only if absent, so a second call on the same
		/// client, as in the 400 retry, does not duplicate them.
		/// </summary>
		private HttpResponseMessage SendAuthRequest(HttpClient httpClient, List<KeyValuePair<string, string>> content, bool refresh = false)
		{
			if (!httpClient.DefaultRequestHeaders.Contains("UserAgent"))
			{
				httpClient.DefaultRequestHeaders.Add("UserAgent", "Kerberos");
			}

			if (refresh && !httpClient.DefaultRequestHeaders.Contains("AuthenticatedRequest"))
			{
				httpClient.DefaultRequestHeaders.Add("AuthenticatedRequest", "Kerberos");
			}

			HttpResponseMessage responseMessage = null;
			// If the post fails, Wait rethrows the failure wrapped in an AggregateException, which
			// the callers' catch blocks absorb.
			httpClient.PostAsync("token", new FormUrlEncodedContent(content)).ContinueWith((response) => { responseMessage = response.Result; }).Wait();
			return responseMessage;
		}

		/// <summary>
		/// Builds a provisional authenticated cookie from the tokens and uses it to start a session
		/// on the app server. It then returns the server's own record of the current user, with the
		/// host and both tokens copied onto it.
		/// </summary>
		protected SessionCookie GetSessionCookie(string appServerHostUrl, string accessToken, string refreshToken)
		{
			var clientInfo = new ClientInfo
			{
				ClientApplicationId = _clientId
			};

			var userInfo = new UserInfo
			{
				ClientInfo = clientInfo
			};

			SessionCookie sessionCookie = new SessionCookie(userInfo)
			{
				IsAuthenticated = true,
				IsAuthorized = true,
				SessionId = accessToken,
				AppServerHostUrl = appServerHostUrl,
				RefreshToken = refreshToken,
				ClientInfo = clientInfo
			};

			// appServerHostUrl must be an absolute URI; a null or relative value throws here.
			ScoutHttpConnection _httpConnection = new ScoutHttpConnection(new Uri(appServerHostUrl), true);

			_httpConnection.StartSession(new UserInfo { ClientInfo = clientInfo }, sessionCookie);

			var httpProvider = new HttpLoginRepository(_httpConnection);

			SessionCookie user = httpProvider.GetCurrentUser();
			// The host and tokens overwrite whatever values GetCurrentUser returned for them.
			user.AppServerHostUrl = appServerHostUrl;
			user.SessionId = accessToken;
			user.RefreshToken = refreshToken;

			return user;
		}
	}
}
