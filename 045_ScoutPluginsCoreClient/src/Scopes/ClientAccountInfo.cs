namespace Scout.Plugins.Core.Client.Scopes
{
    /// <summary>
    /// Immutable snapshot of two account flags; fields are readonly and set only in the
    /// constructor.
    /// </summary>
    public sealed class ClientAccountInfo
    {
        public readonly bool IsExtendedFunctionalityModeEnabled;
        public readonly bool IsAdmin;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ClientAccountInfo" /> class.
        /// </summary>
        /// <param name="isExtendedFunctionalityModeEnabled">if set to <c>true</c> [is extended functionality mode enabled].</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        public ClientAccountInfo(bool isExtendedFunctionalityModeEnabled, bool isAdmin)
        {
            IsExtendedFunctionalityModeEnabled = isExtendedFunctionalityModeEnabled;
            IsAdmin = isAdmin;
        }
    }
}
