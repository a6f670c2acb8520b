/*
 * Sends login, logout, session, update and password-change requests to the server's login service
 * through one HTTP proxy built on the shared connection. Login and Logout also start and stop the
 * session kept on that connection. Both run under one lock, as do the verification-code and
 * password calls, so these exchanges never overlap. User credentials go through the current
 * security provider's Encrypt before sending when a provider exists, and are sent as they are
 * otherwise.
 */
using System;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Security;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreHttpRepositories
{
	public class HttpLoginRepository : ILoginRepository, IChangePasswordRepository
	{
		public ScoutHttpConnection Connection { get; private set; }

		private readonly ScoutHttpProxy _proxy;
		/// <summary>
		/// Lock shared by Login, Logout and the three password-change calls; GetCurrentUser and the
		/// update checks run without it.
		/// </summary>
		private readonly object _loginLocker = new object();

		public HttpLoginRepository(ScoutHttpConnection connection)
		{
			Connection = connection;
			_proxy = new ScoutHttpProxy(connection, "login", true);

			AuthorizationWriter authorizationWriter = new AuthorizationWriter();
			AuthorizationReader authorizationReader = new AuthorizationReader();
			// One writer/reader pair handles all eight message types this class sends or receives
			// through the proxy.
			_proxy.RegisterCustomSerialization<UserInfo>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<ClientInfo>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<UpdatesInfo>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<SessionCookie>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<Distributive>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<ChangePasswordResponse>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<ChangePasswordRequest>(authorizationWriter, authorizationReader);
			_proxy.RegisterCustomSerialization<VerificationCodeRequest>(authorizationWriter, authorizationReader);
		}

		public SessionCookie Login(UserInfo userInfo)
		{
			if (userInfo == null)
				return null;

			lock (_loginLocker)
			{
				var securityProvider = SecurityController.Instance.GetSecurityProvider();
				// Only the copy sent to the server is encrypted; StartSession below receives the
				// caller's original userInfo.
				UserInfo encriptedUserInfo = securityProvider != null
												 ? (UserInfo) securityProvider.Encrypt(userInfo)
												 : userInfo;
				SessionCookie sessionCookie = _proxy.Put<UserInfo, SessionCookie>(encriptedUserInfo, "/2");

				// Starting the session inside the lock keeps it ordered against a concurrent
				// Logout's StopSession.
				_proxy.Connection.StartSession(userInfo, sessionCookie);
				return sessionCookie;
			}
		}

		/// <summary>
		/// Reads back the session the connection's session id (a token) opened on the server: the
		/// user, account type and update state.
		/// </summary>
		public SessionCookie GetCurrentUser()
		{
			return _proxy.Get<SessionCookie>("");
		}

		public SessionCookie ProlongateSession(UserInfo user, string sessionId)
		{
			// Always throws NotSupportedException; this HTTP repository cannot prolong a session.
			throw new NotSupportedException("Данный метод не поддерживается в HTTP-реализации");
		}

		public void Logout()
		{
			lock (_loginLocker)
			{
				// The DELETE is sent only while connected, but the local session is stopped in
				// every case, even when the server call was skipped.
				if (_proxy.Connection.IsConnected)
					_proxy.Delete("");
				_proxy.Connection.StopSession();
			}
		}

		public UpdatesInfo CheckUpdates(ClientInfo clientInfo)
		{
			return _proxy.Post<ClientInfo, UpdatesInfo>(clientInfo, "");
		}

		public Distributive GetDistributive(ClientInfo clientInfo)
		{
			return _proxy.Post<ClientInfo, Distributive>(clientInfo, "distributive");
		}

		public ChangePasswordResponse RequestVerificationCode(VerificationCodeRequest request)
		{
			if (request == null)
				return null;

			lock (_loginLocker)
			{
				return _proxy.Put<VerificationCodeRequest, ChangePasswordResponse>(request, "securitycode");
			}
		}

		public ChangePasswordResponse CheckVerificationCode(VerificationCodeRequest request)
		{
			if (request == null)
				return null;

			lock (_loginLocker)
			{
				return _proxy.Put<VerificationCodeRequest, ChangePasswordResponse>(request, "securitycode/check");
			}
		}

		public ChangePasswordResponse RequestChangePassword(ChangePasswordRequest request)
		{
			if (request == null)
				return null;

			lock (_loginLocker)
			{
				var securityProvider = SecurityController.Instance.GetSecurityProvider();
				// A new request is built rather than changing the caller's, so request.UserInfo
				// stays unencrypted; the verification code is copied unchanged.
				ChangePasswordRequest changePasswordRequest = new ChangePasswordRequest(
					securityProvider != null
						? (UserInfo) securityProvider.Encrypt(request.UserInfo)
						: request.UserInfo,
					request.VerificationCode);
				return _proxy.Put<ChangePasswordRequest, ChangePasswordResponse>(changePasswordRequest,
																				 "password");
			}
		}
	}
}
