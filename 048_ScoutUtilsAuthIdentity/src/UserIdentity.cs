using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using Microsoft.IdentityModel.Tokens;

namespace Scout.Utils.Auth.Identity
{
    /// <summary>
    ///     A UserIdentity instance captures all the information related to an authenticated user.
    /// </summary>
    [Serializable]
    public sealed class UserIdentity : ClaimsIdentity
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserIdentity" /> class.
        /// </summary>
        /// <param name="name">An user name.</param>
        /// <param name="login">A Scout login.</param>
        /// <param name="accountId">A Scout account id (e.g. MDM account id / sys_user table id).</param>
        /// <param name="olson">An user Olson id.</param>
        /// <param name="locale">An user locale (e.g. en_US).</param>
        /// <param name="sessionId">A Scout session id.</param>
        /// <param name="clientId">An application id.</param>
        /// <param name="version">An authorized user version.</param>
        /// <param name="updateStatus">An authorized user update status ('all', 'metadata', 'data', 'none').</param>
        /// <param name="isAuthorized">A flag that indicates whether the user is authorized.</param>
        /// <param name="isExtended">A flag that indicates whether the user works in an extended mode.</param>
        /// <param name="roles">A collection that contains user roles.</param>
        public UserIdentity(string name, string login, int accountId, string olson, string locale, string sessionId,
            string clientId, string version, string updateStatus, bool isAuthorized, bool isExtended,
            IEnumerable<string> roles) : this(new[]
        {
            new Claim("name", name),
            new Claim("sub", login),
            new Claim("id", accountId.ToString()),
            new Claim("zoneinfo", olson),
            new Claim("locale", locale),
            new Claim("sid", sessionId),
            new Claim("client_id", clientId),
            new Claim(UserIdentityClaimTypes.VersionKey, version),
            new Claim(UserIdentityClaimTypes.UpdateStatusKey, updateStatus),
            new Claim(UserIdentityClaimTypes.IsAuthorizedKey, isAuthorized.ToString()),
            new Claim(UserIdentityClaimTypes.IsExtendedFunctionalityModeEnabledKey, isExtended.ToString())
        }.Concat(roles.Select(r => new Claim("role", r))))
        {
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="UserIdentity" /> class with claims.
        /// </summary>
        /// <param name="claims">A collection of claims.</param>
        public UserIdentity(IEnumerable<Claim> claims) : base(claims, "JWT", "name", "role")
        {
        }

        /// <summary>
        ///     Gets a Scout account id. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     ClaimType: id
        /// </remarks>
        public int? AccountId
        {
            // Read from the "id" claim on every access and never cached, so claims added later
            // show up here.
            get
            {
                // Only the first "id" claim is used, and any further ones are ignored.
                var claim = FindFirst("id");
                if (claim == null) return null;
                // A value that is not a whole number or lies outside the int range, e.g. "12.5" or
                // "3000000000", gives null instead of throwing.
                if (!int.TryParse(claim.Value, out var accountId)) return null;
                return accountId;
            }
        }

        /// <summary>
        ///     Gets the user locale. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     ClaimType: locale
        /// </remarks>
        public string Locale => FindFirst("locale")?.Value;

        /// <summary>
        ///     Gets the user culture. CurrentCulture is used if not specified by claims.
        /// </summary>
        public CultureInfo Culture =>
            !string.IsNullOrEmpty(Locale) ? new CultureInfo(Locale.Replace('_', '-')) : Thread.CurrentThread.CurrentCulture;

        /// <summary>
        ///     Gets a Scout user login. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     Type: sub
        /// </remarks>
        public string Login => FindFirst("sub")?.Value;

        /// <summary>
        ///     Gets an user name. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     Type: name
        /// </remarks>
        public override string Name => FindFirst("name")?.Value;

        /// <summary>
        ///     Gets an user Olson id (timezone id). Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     Type: zoneinfo
        /// </remarks>
        public string OlsonId => FindFirst("zoneinfo")?.Value;

        /// <summary>
        ///     Gets a Scout session id. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     Type: sid
        /// </remarks>
        public string SessionId => FindFirst("sid")?.Value;

        /// <summary>
        ///     Gets an application id. Could be null if not specified.
        /// </summary>
        /// <remarks>
        ///     Type: client_id
        /// </remarks>
        public string ClientId => FindFirst("client_id")?.Value;

        /// <summary>
        ///     Gets an authorized user version. Could be null if not specified.
        /// </summary>
        public string Version => FindFirst(UserIdentityClaimTypes.VersionKey)?.Value;

        /// <summary>
        ///     Gets an authorized user update status ('all', 'metadata', 'data', 'none'). Could be null if not specified.
        /// </summary>
        public string UpdateStatus => FindFirst(UserIdentityClaimTypes.UpdateStatusKey)?.Value;

        /// <summary>
        ///     Gets a value indicating whether the user is authorized.
        /// </summary>
        /// <remarks>
        ///     Type: is_authorized
        /// </remarks>
        public bool IsAuthorized
        {
            get
            {
                // A missing claim passes null to TryParse, which fails, so the result is false.
                // Parsing ignores case and surrounding white space, so both "True" (from
                // bool.ToString()) and "true" read as true.
                if (!bool.TryParse(FindFirst(UserIdentityClaimTypes.IsAuthorizedKey)?.Value, out var isAuthorized)) return false;
                return isAuthorized;
            }
        }

        /// <summary>
        ///     Gets the expiration time.
        /// </summary>
        /// <remarks>
        ///     Type: exp
        /// </remarks>
        public System.DateTime Expires
            => EpochTime.DateTime(Convert.ToInt64(Math.Truncate(Convert.ToDouble(FindFirst("exp")?.Value,
                CultureInfo.InvariantCulture))));

        /// <summary>
        ///     Gets a value indicating whether the user works in an extended mode.
        /// </summary>
        /// <remarks>
        ///     Type: is_ext
        /// </remarks>
        public bool IsExtendedFunctionalityModeEnabled
        {
            get
            {
                // Same rule as IsAuthorized: an absent claim or text such as "1" or "yes" reads as
                // false.
                if (!bool.TryParse(FindFirst(UserIdentityClaimTypes.IsExtendedFunctionalityModeEnabledKey)?.Value,
                    out var isEnabled)) return false;
                return isEnabled;
            }
        }

        /// <summary>
        ///     Gets a collection of user roles.
        /// </summary>
        /// <remarks>
        ///     Type: role
        /// </remarks>
        public IEnumerable<string> Roles => FindAll("role").Select(c => c.Value);
    }
}
