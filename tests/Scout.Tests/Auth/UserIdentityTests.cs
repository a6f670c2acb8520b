using System.Security.Claims;
using Scout.Utils.Auth.Identity;
using Xunit;

namespace Scout.Tests.Auth
{
    /// <summary>
    /// The user's culture as the locale claim gives it.
    /// </summary>
    public class UserIdentityTests
    {
        [Fact]
        public void UnderscoreLocaleGivesItsCulture()
        {
            // The locale claim comes as "en_US", with an underscore.
            var identity = new UserIdentity(new[] { new Claim("locale", "ru_RU") });

            Assert.Equal("ru-RU", identity.Culture.Name);
        }
    }
}
