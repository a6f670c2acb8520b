namespace Scout.Utils.Auth.Identity
{
    /// <summary>
    ///     A IUserIdentityBuilder provides a method to build an UserIdentity instance.
    /// </summary>
    public interface IUserIdentityBuilder
    {
        /// <summary>
        ///     Builds a new instance of UserIdentity.
        /// </summary>
        /// <returns>A new instance of UserIdentity.</returns>
        UserIdentity Build();
    }
}
