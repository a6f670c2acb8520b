/*
 * Serializes authorization messages to a SerializationStream as the mirror of AuthorizationReader,
 * field for field and in the same order. Optional nested objects are preceded by a null marker
 * through WriteNullableClass. Others, such as the UserInfo inside a ChangePasswordRequest and the
 * ClientInfo inside a Distributive, are written directly and so must be non-null. Enums go out as
 * one byte each.
 */
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Serialization;
using System;

namespace Scout.Infrastructure.Authorization.Serialization
{
    public class AuthorizationWriter : ICustomWriter<Distributive>, ICustomWriter<ClientInfo>, ICustomWriter<UserInfo>, ICustomWriter<SessionCookie>,
        ICustomWriter<ObsoleteSessionCookie>, ICustomWriter<UpdatesInfo>, ICustomWriter<ProlongateRequest>, ICustomWriter<ChangePasswordResponse>, ICustomWriter<ChangePasswordRequest>, ICustomWriter<VerificationCodeRequest>
    {
        #region Private methods

        private void WriteClientInfo(SerializationStream stream, ClientInfo data)
        {
            stream.Write(data.ClientApplicationId);
            stream.Write(data.Version);
        }

        private void WriteUserInfo(SerializationStream stream, UserInfo data)
        {
            stream.Write(data.Login);
            stream.Write(data.Password);
            stream.Write(data.TimeStampUtc);
            stream.WriteNullableClass(data.ClientInfo, WriteClientInfo);
            stream.Write(data.CultureName);
            stream.Write(data.UiCultureName);
            stream.Write(data.TimeZoneOlsonId);
        }

        /// <summary>
        /// BlockingDescription goes last, after the optional ClientInfo and UpdatesInfo;
        /// AppServerHostUrl and RefreshToken are not written.
        /// </summary>
        private void WriteSessionCookie(SerializationStream stream, SessionCookie data)
        {
            stream.Write(data.IsAuthenticated);
            stream.Write(data.IsAuthorized);
            stream.Write(data.SessionId);
            stream.Write(data.ExpireDate);
            stream.Write(data.UserId);
            stream.Write((byte)data.AccountType);
            stream.Write(data.UserName);
            stream.WriteNullableClass(data.ClientInfo, WriteClientInfo);
            stream.WriteNullableClass(data.UpdatesInfo, WriteUpdatesData);
            stream.Write(data.BlockingDescription);
        }

        /// <summary>
        /// The user may be absent and is marked as such; the session id is always written.
        /// </summary>
        private void WriteProlongateRequest(SerializationStream stream, ProlongateRequest data)
        {
            stream.WriteNullableClass(data.UserInfo, WriteUserInfo);
            stream.Write(data.SessionId);
        }

        /// <summary>
        /// Status as one byte, then version and UTC timestamp, the layout ReadUpdatesInfo expects.
        /// </summary>
        private void WriteUpdatesData(SerializationStream stream, UpdatesInfo data)
        {
            stream.Write((byte)data.Status);
            stream.Write(data.Version);
            stream.Write(data.TimeStampUtc);
        }
        #endregion

        #region Implementation ICustomWriter
        /// <summary>
        /// Calls the public ClientInfo overload, so ClientInfo is written without a null marker,
        /// ahead of the data bytes.
        /// </summary>
        public void Write(SerializationStream stream, Distributive data)
        {
            Write(stream, data.ClientInfo);
            stream.Write(data.Data);
        }

        public void Write(SerializationStream stream, ClientInfo data)
        {
            WriteClientInfo(stream, data);
        }

        public void Write(SerializationStream stream, UserInfo data)
        {
            WriteUserInfo(stream, data);
        }

        public void Write(SerializationStream stream, SessionCookie data)
        {
            WriteSessionCookie(stream, data);
        }

        /// <summary>
        /// Same layout as WriteSessionCookie but without the trailing BlockingDescription, for
        /// readers of the older cookie layout.
        /// </summary>
        public void Write(SerializationStream stream, ObsoleteSessionCookie data)
        {
            stream.Write(data.IsAuthenticated);
            stream.Write(data.IsAuthorized);
            stream.Write(data.SessionId);
            stream.Write(data.ExpireDate);
            stream.Write(data.UserId);
            stream.Write((byte)data.AccountType);
            stream.Write(data.UserName);
            stream.WriteNullableClass(data.ClientInfo, WriteClientInfo);
            stream.WriteNullableClass(data.UpdatesInfo, WriteUpdatesData);
        }

        public void Write(SerializationStream stream, UpdatesInfo data)
        {
            WriteUpdatesData(stream, data);
        }

        /// <summary>
        /// Wraps the whole request in a null marker, which the reader's ProlongateRequest overload
        /// expects before the fields.
        /// </summary>
        public void Write(SerializationStream stream, ProlongateRequest data)
        {
            stream.WriteNullableClass(data, WriteProlongateRequest);
        }

        /// <summary>
        /// Result flag first, then the error as one byte.
        /// </summary>
        public void Write(SerializationStream stream, ChangePasswordResponse data)
        {
            stream.Write(data.Result);
            stream.Write((byte)data.Error);
        }

        /// <summary>
        /// UserInfo is written without a null marker, so it must be set.
        /// </summary>
        public void Write(SerializationStream stream, ChangePasswordRequest data)
        {
            WriteUserInfo(stream, data.UserInfo);
            stream.Write(data.VerificationCode);
        }

        /// <summary>
        /// Three strings in the order ReadVerificationCodeRequest reads them.
        /// </summary>
        public void Write(SerializationStream stream, VerificationCodeRequest data)
        {
            stream.Write(data.Login);
            stream.Write(data.VerificationCode);
            stream.Write(data.Culture);
        }
        #endregion
    }
}
