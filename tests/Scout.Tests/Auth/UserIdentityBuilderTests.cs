using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Scout.Utils.Auth.Identity;
using Xunit;

namespace Scout.Tests.Auth
{
    /// <summary>
    /// An access token as the auth server issues it, turned into the user's identity.
    /// </summary>
    public class UserIdentityBuilderTests
    {
        [Fact]
        public void TokenClaimsBecomeTheIdentityAndTheTokenItselfIsTheSession()
        {
            var expires = new DateTime(2026, 12, 31, 12, 0, 0, DateTimeKind.Utc);
            var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[]
            {
                new Claim("name", "Иван Петров"),
                new Claim("sub", "ivan"),
                new Claim("id", "1042"),
                new Claim("zoneinfo", "Europe/Moscow"),
                new Claim("locale", "ru-RU"),
                new Claim("sid", "session-from-a-card"),
                new Claim("client_id", "studio"),
                new Claim("is_authorized", "True"),
                new Claim("update_status", "metadata"),
                new Claim("role", "dispatcher"),
                new Claim("role", "admin"),
            }, expires: expires));

            var identity = new UserIdentityBuilder().SetAccessToken(token).Build();

            Assert.Equal("Иван Петров", identity.Name);
            Assert.Equal("ivan", identity.Login);
            Assert.Equal(1042, identity.AccountId);
            Assert.Equal("Europe/Moscow", identity.OlsonId);
            Assert.Equal("ru-RU", identity.Culture.Name);
            Assert.Equal("studio", identity.ClientId);
            Assert.True(identity.IsAuthorized);
            Assert.False(identity.IsExtendedFunctionalityModeEnabled);
            Assert.Equal("metadata", identity.UpdateStatus);
            Assert.Equal(new[] { "dispatcher", "admin" }, identity.Roles);
            Assert.True(identity.HasClaim("role", "admin"));
            Assert.Equal(expires, identity.Expires);
            // The sid in the token is replaced by the token.
            Assert.Equal(token, identity.SessionId);
            Assert.Single(identity.FindAll("sid"));
        }

        [Fact]
        public void EmptyTokenIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => new UserIdentityBuilder().SetAccessToken(""));
        }
    }
}
