namespace Scout.Plugins.Core.Client.Login
{
    /// <summary>
    /// Represents the state of the forgot password process
    /// </summary>
    public enum ChangePasswordState : byte
    {
        /// <summary>
        /// nothing
        /// </summary>
        None,
        /// <summary>
        /// Verification code sent
        /// </summary>
        VerificationCodeSent,
        /// <summary>
        /// Password change allowed
        /// </summary>
        PasswordChangeAllowed,
        /// <summary>
        /// Password changed
        /// </summary>
        PasswordChanged
    }
}
