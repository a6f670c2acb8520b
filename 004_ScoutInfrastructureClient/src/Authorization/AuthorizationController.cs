using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.Client.Authorization
{
    /// <summary>
    /// Runs login and logout through the registered authorizer and tells the rest of the client
    /// about them.
    /// </summary>
    public class AuthorizationController
    {
        #region Singleton

        [NotNull]
        private static readonly Lazy<AuthorizationController> InstanceFactory = new Lazy<AuthorizationController>(() => new AuthorizationController(), true);

        [NotNull]
        public static AuthorizationController Instance => InstanceFactory.Value;

        private AuthorizationController()
        {
        }

        #endregion

        private readonly List<IAuthorizer> _authorizers = new List<IAuthorizer>();

        /// <summary>
        /// Raised before the login callback, so plugins have their session state (repositories,
        /// connection) before the application goes on.
        /// </summary>
        public event EventHandler LoginSucceededEvent;

        /// <summary>
        /// Raised first on logout: caches and views drop the user's data.
        /// </summary>
        public event EventHandler<LogoutEventArgs> LogoutRequestedEvent;

        public event EventHandler<LogoutEventArgs> LogoutSucceededEvent;

        public void RegisterAuthorizer(IAuthorizer authorizer)
        {
            lock (_authorizers)
            {
                if (authorizer != null && !_authorizers.Contains(authorizer))
                {
                    _authorizers.Add(authorizer);
                }
            }
        }

        public void UnRegisterAuthorizer(IAuthorizer authorizer)
        {
            lock (_authorizers)
            {
                _authorizers.Remove(authorizer);
            }
        }

        /// <summary>
        /// The last registered authorizer signs the user in. With none registered the login fails.
        /// </summary>
        public void Login(Guid applicationId, Action<bool> callback)
        {
            var authorizer = GetAuthorizer();
            if (authorizer == null)
            {
                LogManager.MainLog?.Error("No authorizer is registered, login is not possible.");
                callback?.Invoke(false);
                return;
            }

            authorizer.Login(applicationId, isSucceeded =>
            {
                if (isSucceeded)
                {
                    LoginSucceededEvent?.Invoke(this, EventArgs.Empty);
                }

                callback?.Invoke(isSucceeded);
            });
        }

        public void Logout(LogoutEventArgs args)
        {
            args = args ?? new LogoutEventArgs(false);

            LogoutRequestedEvent?.Invoke(this, args);

            try
            {
                GetAuthorizer()?.Logout(args);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog?.ErrorException(ex);
            }

            // The session is dropped on this side whatever the server answered; the next login
            // sets a new connection.
            ScoutServerConnection.Instance.SetCurrentConnection(null);

            LogoutSucceededEvent?.Invoke(this, args);
        }

        private IAuthorizer GetAuthorizer()
        {
            lock (_authorizers)
            {
                return _authorizers.LastOrDefault();
            }
        }
    }
}
