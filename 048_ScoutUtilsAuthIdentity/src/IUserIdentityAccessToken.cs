namespace Scout.Utils.Auth.Identity
{
    /// <summary>
    ///     A IUserIdentityAccessToken provides a method that sets an authentication token.
    /// </summary>
    public interface IUserIdentityAccessToken
    {
        /// <summary>
        ///     Sets an access token.
        /// </summary>
        /// <param name="accessToken">An access token.</param>
        /// <returns>An instance of an IUserIdentityBuilder.</returns>
        IUserIdentityBuilder SetAccessToken(string accessToken);
    }
}
