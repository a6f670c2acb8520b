/*
 * Holds the outcome of a sign-in: authentication and authorization flags, session id, expiry, user
 * id, account type, name, client details and update details. The parameterless constructor sets
 * non-empty defaults: id and name become empty strings rather than null, and expiry becomes the
 * current UTC time. The UserInfo constructor also copies in the caller's ClientInfo.
 */
using Scout.Infrastructure.Authorization.Updates;
using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization
{
    [DataContract]
    [KnownType(typeof(UserInfo))]
    public class SessionCookie
    {
        public SessionCookie()
        {
            ExpireDate = DateTime.UtcNow;
            UserId = 0;
            AccountType = AccountType.User;
            SessionId = string.Empty;
            UserName = string.Empty;
        }

        [DataMember(EmitDefaultValue = false)]
        public string SessionId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsAuthenticated { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool IsAuthorized { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime ExpireDate { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int UserId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public AccountType AccountType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string UserName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public UpdatesInfo UpdatesInfo { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ClientInfo ClientInfo { get; set; }
        /// <summary>
        /// Only Administrator counts; every other account type returns false.
        /// </summary>
        public bool IsAdmin()
        {
            return AccountType == AccountType.Administrator;
        }

        /// <summary>
        /// Not a data member, so data contract serialization skips it, while AuthorizationWriter
        /// still sends it.
        /// </summary>
        public string BlockingDescription { get; set; }

        /// <summary>
        /// The application server a token sign-in was sent on to; set on this side, not sent.
        /// </summary>
        public string AppServerHostUrl { get; set; }

        /// <summary>
        /// The token that renews a token sign-in's session; set on this side, not sent.
        /// </summary>
        public string RefreshToken { get; set; }

        public SessionCookie(UserInfo user)
            : this()
        {
            // A null user leaves ClientInfo unset; otherwise the same ClientInfo instance is
            // shared, not copied.
            if (user != null)
                ClientInfo = user.ClientInfo;
        }
    }
}
