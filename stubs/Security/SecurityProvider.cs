// Stands in for SecurityProvider, the sign-in encryption the apps register with SecurityController: HttpLoginRepository
// encrypts the UserInfo it sends with it, 029 puts the current login into the form GetAccountByLogin expects, and
// ConfigurationController protects config values with it. The scheme belongs to the server's sign-in and is not in
// this tree, so values pass unchanged: UserInfo and strings are returned as they are.
using System;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Security;

namespace Scout.Security
{
    public class SecurityProvider : ISecurityProvider
    {
        public UserInfo Encrypt(UserInfo userInfo)
        {
            return userInfo;
        }

        public UserInfo Decrypt(UserInfo userInfo)
        {
            return userInfo;
        }

        public string Encrypt(string value)
        {
            return value;
        }

        public string Decrypt(string value)
        {
            return value;
        }

        /// <summary>
        /// Nothing in the tree asks for a hash; the scheme is the server's, so there is none to give.
        /// </summary>
        public string GetPasswordHash(string login, string password)
        {
            throw new NotSupportedException("The password hash scheme belongs to the server's sign-in.");
        }
    }
}
