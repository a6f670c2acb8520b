/*
 * Carries a login, a verification code and a culture name for the verification code calls; all
 * three can be changed after construction.
 */
namespace Scout.Infrastructure.Authorization
{
    public class VerificationCodeRequest
    {
        public VerificationCodeRequest(string login, string verificationCode, string culture)
        {
            Login = login;
            VerificationCode = verificationCode;
            Culture = culture;
        }

        public string Login { get; set; }
        public string VerificationCode { get; set; }
        public string Culture { get; set; }
    }
}
