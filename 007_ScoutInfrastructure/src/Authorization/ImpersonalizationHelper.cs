/*
 * Holds the "$$" string shared as the impersonation login separator.
 */
namespace Scout.Infrastructure.Authorization
{
    public static class ImpersonalizationHelper
    {
        public const string ImpersonateLoginSeparator = "$$";
    }
}
