using Scout.Infrastructure.Authorization;

namespace Scout.Infrastructure.Security
{
    /// <summary>
    /// Encrypts and decrypts login data and strings, and hashes passwords.
    /// </summary>
    public interface ISecurityProvider
    {
        UserInfo Encrypt(UserInfo userInfo);
        UserInfo Decrypt(UserInfo userInfo);

        string Encrypt(string value);
        string Decrypt(string value);

        /// <summary>
        /// Create hash value from user login and password.
        /// </summary>
        string GetPasswordHash(string login, string password);
    }
}
