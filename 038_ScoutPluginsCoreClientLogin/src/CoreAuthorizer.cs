using System;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Configuration;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.CoreHttpRepositories;

namespace Scout.Plugins.Core.Client.Login
{
	/// <summary>
	/// Signs the user in through the login dialog without credentials (the Windows identity, at
	/// the host the user picks) and keeps the host and the application-server connection that
	/// the sign-in opened, which the core modules take over on LoginSucceededEvent.
	/// </summary>
	public class CoreAuthorizer : IAuthorizer
	{
		/// <summary>
		/// The host the user signed in at (the host selector), not the application server.
		/// </summary>
		public string HostUrl { get; private set; }

		/// <summary>
		/// The application-server connection with the session opened; null until a login succeeds.
		/// </summary>
		public ScoutHttpConnection Connection { get; private set; }

		public void Login(Guid applicationId, Action<bool> callback)
		{
			// The host the last login in this process set (or the exe config's) heads the offered
			// hosts after the user's recent ones.
			var appServerUris = new[] { ConfigurationController.Instance.GetConnectionString(Configuration.ScoutServerUrl) };
			var model = new LoginViewModelWithoutCredentials(applicationId, appServerUris);
			var view = new LoginViewWithoutCredentials { Model = model };

			DialogHelper.ShowWindow(view, model, result =>
			{
				var isSucceeded = result == true && model.AppServerConnection != null;
				if (isSucceeded)
				{
					HostUrl = model.HostUrl;
					Connection = model.AppServerConnection;
				}

				callback?.Invoke(isSucceeded);
			});
		}

		/// <summary>
		/// Closes the session on the server; the connection is not used again, the next login
		/// opens a new one.
		/// </summary>
		public void Logout(LogoutEventArgs args)
		{
			var connection = Connection;
			Connection = null;
			if (connection == null)
				return;

			new HttpLoginRepository(connection).Logout();
		}
	}
}
