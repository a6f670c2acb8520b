/*
 * Rebuilds authorization messages from a DeserializationStream, with one explicit ICustomReader
 * implementation per message type. Each private read method pulls fields in the exact order
 * AuthorizationWriter emits them. Adding, removing or reordering a field must be done on both
 * sides at once, or every later field is misread. Nested objects that may be absent go through
 * ReadNullableClass, which pairs with the writer's WriteNullableClass. Nested objects the writer
 * emits directly, such as the UserInfo in a password change request or the ClientInfo in a
 * Distributive, are read directly. Enum fields travel as single bytes and are cast back without
 * range checks.
 */
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Serialization;
using System;

namespace Scout.Infrastructure.Authorization.Serialization
{
    public class AuthorizationReader : ICustomReader<Distributive>, ICustomReader<ClientInfo>, ICustomReader<UserInfo>, ICustomReader<ObsoleteSessionCookie>,
       ICustomReader<SessionCookie>, ICustomReader<UpdatesInfo>, ICustomReader<ProlongateRequest>, ICustomReader<ChangePasswordResponse>, ICustomReader<ChangePasswordRequest>, ICustomReader<VerificationCodeRequest>
    {
        #region Private methods

        /// <summary>
        /// Field order is Guid then version, the same as WriteClientInfo; any null marker around a
        /// ClientInfo is handled by the caller, not here.
        /// </summary>
        private static ClientInfo ReadClientInfo(DeserializationStream stream)
        {
            Guid clientApplicationId = stream.ReadGuid();
            ScoutVersion version = stream.ReadVersion();

            return new ClientInfo { ClientApplicationId = clientApplicationId, Version = version };
        }

        /// <summary>
        /// Reads seven fields in writer order: login, password, timestamp, optional ClientInfo,
        /// culture name, UI culture name and time zone id. Assigning CultureName and UiCultureName
        /// builds CultureInfo objects, so a culture name that CultureInfo rejects makes this read
        /// throw. A null name leaves the matching culture null.
        /// </summary>
        private static UserInfo ReadUserInfo(DeserializationStream stream)
        {
            string login = stream.ReadString();
            string password = stream.ReadString();
            DateTime timeStampUtc = stream.ReadDateTime();
            ClientInfo clientInfo = stream.ReadNullableClass(ReadClientInfo);
            string cultureName = stream.ReadString();
            string uiCultureName = stream.ReadString();
            string timeZoneOlsonId = stream.ReadString();

            return new UserInfo { Login = login, Password = password, TimeStampUtc = timeStampUtc, ClientInfo = clientInfo, CultureName = cultureName, UiCultureName = uiCultureName, TimeZoneOlsonId = timeZoneOlsonId };
        }

        /// <summary>
        /// Older cookie layout: the same fields as ReadSessionCookie minus the trailing
        /// BlockingDescription. A stream must be read with the reader for its own layout, because
        /// the newer reader takes one more string than the older layout holds.
        /// </summary>
        private ObsoleteSessionCookie ReadObsoleteSessionCookie(DeserializationStream stream)
        {
            bool isAuthenticated = stream.ReadBoolean();
            bool isAuthorized = stream.ReadBoolean();
            string sessionId = stream.ReadString();
            DateTime expireDate = stream.ReadDateTime();
            int userId = stream.ReadInt32();
            // The byte is cast without checking, so a value outside the defined members (for
            // example 7) comes through as an unnamed AccountType.
            AccountType accountType = (AccountType)stream.ReadByte();
            string userName = stream.ReadString();
            ClientInfo clientInfo = stream.ReadNullableClass(ReadClientInfo);
            UpdatesInfo updatesInfo = stream.ReadNullableClass(ReadUpdatesInfo);

            return new ObsoleteSessionCookie
            {
                IsAuthenticated = isAuthenticated,
                IsAuthorized = isAuthorized,
                SessionId = sessionId,
                ExpireDate = expireDate,
                UserId = userId,
                AccountType = accountType,
                UserName = userName,
                ClientInfo = clientInfo,
                UpdatesInfo = updatesInfo
            };
        }

        /// <summary>
        /// Current cookie layout, ending with BlockingDescription; AppServerHostUrl and
        /// RefreshToken are not on the wire and stay null after reading.
        /// </summary>
        SessionCookie ReadSessionCookie(DeserializationStream stream)
        {
            bool isAuthenticated = stream.ReadBoolean();
            bool isAuthorized = stream.ReadBoolean();
            string sessionId = stream.ReadString();
            DateTime expireDate = stream.ReadDateTime();
            int userId = stream.ReadInt32();
            AccountType accountType = (AccountType)stream.ReadByte();
            string userName = stream.ReadString();
            ClientInfo clientInfo = stream.ReadNullableClass(ReadClientInfo);
            UpdatesInfo updatesInfo = stream.ReadNullableClass(ReadUpdatesInfo);
            string blockingDescription = stream.ReadString();

            return new SessionCookie
            {
                IsAuthenticated = isAuthenticated,
                IsAuthorized = isAuthorized,
                SessionId = sessionId,
                ExpireDate = expireDate,
                UserId = userId,
                AccountType = accountType,
                UserName = userName,
                ClientInfo = clientInfo,
                UpdatesInfo = updatesInfo,
                BlockingDescription = blockingDescription
            };
        }

        /// <summary>
        /// Status byte, then version, then UTC timestamp, matching WriteUpdatesData.
        /// </summary>
        private static UpdatesInfo ReadUpdatesInfo(DeserializationStream stream)
        {
            UpdateStatus status = (UpdateStatus)stream.ReadByte();
            var version = stream.ReadVersion();
            DateTime timeStampUtc = stream.ReadDateTime();

            return new UpdatesInfo { Status = status, Version = version, TimeStampUtc = timeStampUtc };
        }

        /// <summary>
        /// UserInfo carries its own null marker, so a request can leave out the user and still
        /// carry the session id.
        /// </summary>
        private ProlongateRequest ReadProlongateRequest(DeserializationStream stream)
        {
            UserInfo userInfo = stream.ReadNullableClass(ReadUserInfo);
            string sessionId = stream.ReadString();

            return new ProlongateRequest { UserInfo = userInfo, SessionId = sessionId };
        }

        /// <summary>
        /// Reads the result flag before the error byte, the order the writer uses.
        /// </summary>
        private ChangePasswordResponse ReadChangePasswordResponse(DeserializationStream stream)
        {
            bool result = stream.ReadBoolean();
            ChangePasswordError error = (ChangePasswordError)stream.ReadByte();

            return new ChangePasswordResponse { Result = result, Error = error };
        }

        /// <summary>
        /// This UserInfo has no null marker because the writer always writes it in full, so it is
        /// read directly.
        /// </summary>
        private ChangePasswordRequest ReadChangePasswordRequest(DeserializationStream stream)
        {
            UserInfo userInfo = ReadUserInfo(stream);
            string verificationCode = stream.ReadString();

            return new ChangePasswordRequest(userInfo, verificationCode);
        }

        /// <summary>
        /// Three strings in order: login, verification code, culture name.
        /// </summary>
        private VerificationCodeRequest ReadVerificationCodeRequest(DeserializationStream stream)
        {
            string login = stream.ReadString();
            string verificationCode = stream.ReadString();
            string culture = stream.ReadString();

            return new VerificationCodeRequest(login, verificationCode, culture);
        }
        #endregion

        #region Implementation ICustomReader
        /// <summary>
        /// ClientInfo comes first without a null marker, then the byte array payload.
        /// </summary>
        Distributive ICustomReader<Distributive>.Read(DeserializationStream stream)
        {
            ClientInfo clientInfo = ReadClientInfo(stream);
            var data = stream.ReadByteArray();
            return new Distributive { ClientInfo = clientInfo, Data = data };
        }

        ClientInfo ICustomReader<ClientInfo>.Read(DeserializationStream stream)
        {
            return ReadClientInfo(stream);
        }

        UserInfo ICustomReader<UserInfo>.Read(DeserializationStream stream)
        {
            return ReadUserInfo(stream);
        }

        ObsoleteSessionCookie ICustomReader<ObsoleteSessionCookie>.Read(DeserializationStream stream)
        {
            return ReadObsoleteSessionCookie(stream);
        }

        SessionCookie ICustomReader<SessionCookie>.Read(DeserializationStream stream)
        {
            return ReadSessionCookie(stream);
        }

        UpdatesInfo ICustomReader<UpdatesInfo>.Read(DeserializationStream stream)
        {
            return ReadUpdatesInfo(stream);
        }

        /// <summary>
        /// Unlike the other overloads, the whole request sits inside a null marker, because the
        /// writer wraps it with WriteNullableClass; this overload can therefore return null.
        /// </summary>
        ProlongateRequest ICustomReader<ProlongateRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadProlongateRequest);
        }

        ChangePasswordResponse ICustomReader<ChangePasswordResponse>.Read(DeserializationStream stream)
        {
            return ReadChangePasswordResponse(stream);
        }

        ChangePasswordRequest ICustomReader<ChangePasswordRequest>.Read(DeserializationStream stream)
        {
            return ReadChangePasswordRequest(stream);
        }

        VerificationCodeRequest ICustomReader<VerificationCodeRequest>.Read(DeserializationStream stream)
        {
            return ReadVerificationCodeRequest(stream);
        }
        #endregion
    }
}
