/*
 * Data-contract session state whose default constructor describes an anonymous user session that
 * expires at its own creation time. Because of EmitDefaultValue = false, members still at their
 * default values are left out when the cookie is serialized.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Authorization.Updates;

namespace Scout.Infrastructure.Authorization
{
    [DataContract]
    [KnownType(typeof(UserInfo))]
    public class ObsoleteSessionCookie
    {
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
        /// True only for AccountType.Administrator; the default constructor starts every cookie as
        /// AccountType.User.
        /// </summary>
        public bool IsAdmin()
        {
            return AccountType == AccountType.Administrator;
        }

        /// <summary>
        /// Runs the default constructor first, then copies only ClientInfo from the user. A null
        /// user gives a plain default cookie.
        /// </summary>
        public ObsoleteSessionCookie(UserInfo user)
            : this()
        {
            if (user != null)
            {
                ClientInfo = user.ClientInfo;
            }
        }

        /// <summary>
        /// ExpireDate is set to the current UTC time, UserId to 0, and both strings to empty rather
        /// than null.
        /// </summary>
        public ObsoleteSessionCookie()
        {
            ExpireDate = DateTime.UtcNow;
            UserId = 0;
            AccountType = AccountType.User;
            SessionId = string.Empty;
            UserName = string.Empty;
        }
    }
}
