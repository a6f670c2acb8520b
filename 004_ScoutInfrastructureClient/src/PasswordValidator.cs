namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// Password rule shared by the account dialogs (administrator, user, clone user). Its rules are
    /// not in the tree: the callers' message (PasswordValidationError) names no particular rule, so
    /// only a non-empty password is required here.
    /// </summary>
    public static class PasswordValidator
    {
        public static bool IsPasswordValid(string password)
        {
            return !string.IsNullOrEmpty(password);
        }
    }
}
