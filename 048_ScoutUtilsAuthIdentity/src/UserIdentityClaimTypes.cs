namespace Scout.Utils.Auth.Identity
{
    /// <summary>
    ///     Defines user identity claims.
    /// </summary>
    public static class UserIdentityClaimTypes
    {
        /// <summary>
        ///     Is authorized.
        /// </summary>
        public const string IsAuthorizedKey = "is_authorized";

        /// <summary>
        ///     Update status.
        /// </summary>
        public const string UpdateStatusKey = "update_status";

        /// <summary>
        ///     Version.
        /// </summary>
        public const string VersionKey = "version";

        /// <summary>
        ///     Is extended mode;
        /// </summary>
        public const string IsExtendedFunctionalityModeEnabledKey = "is_ext";
    }
}
