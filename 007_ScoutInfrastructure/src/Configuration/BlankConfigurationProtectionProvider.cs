/*
 * Pass-through security provider: the string Encrypt and Decrypt return their input unchanged,
 * while the UserInfo overloads and GetPasswordHash throw NotImplementedException.
 * ConfigurationController uses it until Init supplies another provider, so until then settings are
 * loaded and saved as plain text.
 */
using System;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Security;

namespace Scout.Infrastructure.Configuration
{
    public class BlankConfigurationProtectionProvider : ISecurityProvider
    {
        public UserInfo Encrypt(UserInfo userInfo)
        {
            throw new NotImplementedException();
        }

        public UserInfo Decrypt(UserInfo userInfo)
        {
            throw new NotImplementedException();
        }

        public string Encrypt(string value)
        {
            return value;
        }

        public string Decrypt(string value)
        {
            return value;
        }

        public string GetPasswordHash(string login, string password)
        {
            throw new NotImplementedException();
        }
    }
}
