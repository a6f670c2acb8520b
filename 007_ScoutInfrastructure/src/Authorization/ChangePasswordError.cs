/*
 * Lists the failure reasons a password change can report, with None meaning no error.
 */
namespace Scout.Infrastructure.Authorization
{
    public enum ChangePasswordError : byte
    {
        None,
        LoginNotExists,
        WrongVerificationCode,
        ErrorChangingPassword,
        EmailServerNotConfigured,
        InvalidEmail
    }
}
