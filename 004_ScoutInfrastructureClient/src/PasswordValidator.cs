namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// Password rule shared by the account dialogs (administrator, user, clone user): a password
    /// must not be empty (the callers' message, PasswordValidationError, names no other rule).
    /// </summary>
    public static class PasswordValidator
    {
        public static bool IsPasswordValid(string password)
        {
            return !string.IsNullOrEmpty(password);
        }
    }
}
