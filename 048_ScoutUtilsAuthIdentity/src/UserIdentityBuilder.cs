using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;

namespace Scout.Utils.Auth.Identity
{
    /// <summary>
    ///     A UserIdentityBuilder instance provides an ability to build a UserIdentity instance from an access token.
    /// </summary>
    public sealed class UserIdentityBuilder : IUserIdentityAccessToken, IUserIdentityBuilder
    {
        private string _accessToken;

        /// <summary>
        ///     Builds a new instance of UserIdentity from a token.
        /// </summary>
        /// <returns>A new instance of UserIdentity.</returns>
        public UserIdentity Build()
        {
            // Build must follow SetAccessToken, because until then _accessToken is null. The cast
            // yields null when the token read is not a JwtSecurityToken.
            var accessTokenInstance =
                new JwtSecurityTokenHandler().ReadToken(_accessToken) as JwtSecurityToken;
            if (accessTokenInstance == null)
            {
                // With no claims, AccountId is null and IsAuthorized is false.
                return new UserIdentity(new Claim[0]);
            }

            // некоторые приложения (e.g. bulk loader - куда может попасть полноценный sid с носителя)
            // вместо jwt sid передают полученные sid. дабы не нарушать консистентности,
            // gp удаляем входной sid и устанавливаем корректный. пока так :(
            var claims = accessTokenInstance.Claims
                .Where(x => !string.Equals(x.Type, "sid", StringComparison.OrdinalIgnoreCase))
                .ToList();
            // The raw token string becomes the only sid, so SessionId returns the whole token.
            claims.Add(new Claim("sid", _accessToken));
            return new UserIdentity(claims);
        }

        /// <summary>
        ///     Sets an access token.
        /// </summary>
        /// <param name="accessToken">An access token.</param>
        /// <returns>An instance of a IUserIdentityBuilder interface.</returns>
        public IUserIdentityBuilder SetAccessToken(string accessToken)
        {
            // Empty text is rejected as well, under ArgumentNullException.
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new ArgumentNullException(nameof(accessToken));
            }

            _accessToken = accessToken;
            // Returning this lets callers write SetAccessToken(t).Build() as one chain.
            return this;
        }
    }
}
