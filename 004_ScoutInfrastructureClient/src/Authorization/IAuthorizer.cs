using System;

namespace Scout.Infrastructure.Client.Authorization
{
    /// <summary>
    /// Opens and closes the user's session with the server (login dialog, credentials,
    /// connection). Registered by a plugin with AuthorizationController.
    /// </summary>
    public interface IAuthorizer
    {
        /// <summary>
        /// Signs the user in to the application; the callback tells whether a session was opened.
        /// </summary>
        void Login(Guid applicationId, Action<bool> callback);

        void Logout(LogoutEventArgs args);
    }
}
