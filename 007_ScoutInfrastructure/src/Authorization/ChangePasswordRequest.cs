/*
 * Pairs a user's sign-in details with a verification code for a password change; both are set once
 * in the constructor.
 */
namespace Scout.Infrastructure.Authorization
{
    public class ChangePasswordRequest
    {
        public ChangePasswordRequest(UserInfo userInfo, string verificationCode)
        {
            UserInfo = userInfo;
            VerificationCode = verificationCode;
        }

        public UserInfo UserInfo { get; private set; }
        public string VerificationCode { get; private set; }
    }
}
