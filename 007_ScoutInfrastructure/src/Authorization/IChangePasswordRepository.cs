/*
 * Declares three password operations: requesting a verification code, checking one, and requesting
 * the change, each answered by a ChangePasswordResponse.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Authorization
{
    public interface IChangePasswordRepository : IRepository
    {
        ChangePasswordResponse RequestVerificationCode(VerificationCodeRequest request);
        ChangePasswordResponse CheckVerificationCode(VerificationCodeRequest request);
        ChangePasswordResponse RequestChangePassword(ChangePasswordRequest request);
    }
}
