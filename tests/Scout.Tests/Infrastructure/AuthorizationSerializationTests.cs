using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Serialization;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// The authorization DTOs written and read back through CustomSerializer with their own
    /// AuthorizationWriter / AuthorizationReader, as the HTTP layer does.
    /// </summary>
    public class AuthorizationSerializationTests
    {
        private static readonly AuthorizationWriter Writer = new AuthorizationWriter();
        private static readonly AuthorizationReader Reader = new AuthorizationReader();

        private static ClientInfo NewClientInfo()
        {
            return new ClientInfo { ClientApplicationId = ScoutApplicationId.StudioId, Version = new ScoutVersion(4, 12, 3, 77) };
        }

        [Fact]
        public void UserInfo_RoundTripsThroughBase64AsTheHttpLayerSendsIt()
        {
            var user = new UserInfo
            {
                Login = "operator",
                Password = "пароль",
                TimeStampUtc = new DateTime(2024, 10, 11, 8, 15, 29, DateTimeKind.Utc),
                ClientInfo = NewClientInfo(),
                CultureName = "ru-RU",
                UiCultureName = "en-US",
                TimeZoneOlsonId = "Europe/Moscow"
            };

            // The HTTP layer sends the Base64 text as a JSON string literal, quotes included.
            var base64 = CustomSerializer.Instance.SerializeBase64<UserInfo>(Writer, user);
            var read = CustomSerializer.Instance.DeserializeBase64<UserInfo>(Reader, "\"" + base64 + "\"");

            Assert.Equal("operator", read.Login);
            Assert.Equal("пароль", read.Password);
            Assert.Equal(user.TimeStampUtc.Ticks, read.TimeStampUtc.Ticks);
            Assert.Equal(ScoutApplicationId.StudioId, read.ClientInfo.ClientApplicationId);
            Assert.Equal(new ScoutVersion(4, 12, 3, 77), read.ClientInfo.Version);
            Assert.Equal("ru-RU", read.CultureName);
            Assert.Equal("en-US", read.UiCultureName);
            Assert.Equal("Europe/Moscow", read.TimeZoneOlsonId);
        }

        [Fact]
        public void SessionCookie_RoundTripsWithUpdatesAndALongBlockingDescription()
        {
            var cookie = new SessionCookie
            {
                IsAuthenticated = true,
                IsAuthorized = true,
                SessionId = Guid.NewGuid().ToString("N"),
                ExpireDate = new DateTime(2025, 1, 31, 23, 59, 0, DateTimeKind.Utc),
                UserId = 1234567,
                AccountType = AccountType.Administrator,
                UserName = "Иванов",
                ClientInfo = NewClientInfo(),
                UpdatesInfo = new UpdatesInfo { Status = UpdateStatus.UpdateRequired, Version = new ScoutVersion(5, 0), TimeStampUtc = new DateTime(2025, 1, 1) },
                // 200 Cyrillic letters are 400 UTF-8 bytes, past the one-byte length prefix.
                BlockingDescription = new string('Ж', 200)
            };

            var data = CustomSerializer.Instance.Serialize<SessionCookie>(Writer, cookie);
            var read = CustomSerializer.Instance.Deserialize<SessionCookie>(Reader, data);

            Assert.True(read.IsAuthenticated);
            Assert.True(read.IsAuthorized);
            Assert.True(read.IsAdmin());
            Assert.Equal(cookie.SessionId, read.SessionId);
            Assert.Equal(cookie.ExpireDate.Ticks, read.ExpireDate.Ticks);
            Assert.Equal(1234567, read.UserId);
            Assert.Equal("Иванов", read.UserName);
            Assert.Equal(new ScoutVersion(4, 12, 3, 77), read.ClientInfo.Version);
            Assert.Equal(UpdateStatus.UpdateRequired, read.UpdatesInfo.Status);
            Assert.Equal(new ScoutVersion(5, 0), read.UpdatesInfo.Version);
            Assert.Equal(cookie.BlockingDescription, read.BlockingDescription);
        }

        [Fact]
        public void SessionCookie_AbsentClientInfoTakesOnlyItsPresenceByteAndTheFieldsAfterItStayInPlace()
        {
            var cookie = new SessionCookie
            {
                SessionId = "s1",
                UserName = "u",
                ClientInfo = null,
                UpdatesInfo = new UpdatesInfo { Status = UpdateStatus.UpdateAvailable, Version = new ScoutVersion(1, 2, 3, 4), TimeStampUtc = new DateTime(2024, 5, 6) },
                BlockingDescription = "blocked"
            };

            var read = CustomSerializer.Instance.Deserialize<SessionCookie>(Reader, CustomSerializer.Instance.Serialize<SessionCookie>(Writer, cookie));

            Assert.Null(read.ClientInfo);
            Assert.NotNull(read.UpdatesInfo);
            Assert.Equal(UpdateStatus.UpdateAvailable, read.UpdatesInfo.Status);
            Assert.Equal(new ScoutVersion(1, 2, 3, 4), read.UpdatesInfo.Version);
            Assert.Equal("blocked", read.BlockingDescription);
        }

        [Fact]
        public void ProlongateRequest_WithoutUserInfoReadsBackWithoutUserInfo()
        {
            var request = new ProlongateRequest { UserInfo = null, SessionId = "abc" };

            var read = CustomSerializer.Instance.Deserialize<ProlongateRequest>(Reader, CustomSerializer.Instance.Serialize<ProlongateRequest>(Writer, request));

            Assert.Null(read.UserInfo);
            Assert.Equal("abc", read.SessionId);
        }

        [Fact]
        public void NullAndEmptyStringsAreOneEncodingAndReadBackEmpty()
        {
            var withNull = new SessionCookie { SessionId = null, UserName = null, BlockingDescription = null, ExpireDate = new DateTime(2024, 1, 1) };
            var withEmpty = new SessionCookie { SessionId = "", UserName = "", BlockingDescription = "", ExpireDate = new DateTime(2024, 1, 1) };

            var nullBytes = CustomSerializer.Instance.Serialize<SessionCookie>(Writer, withNull).ToByteArray();
            var emptyBytes = CustomSerializer.Instance.Serialize<SessionCookie>(Writer, withEmpty).ToByteArray();
            var read = CustomSerializer.Instance.Deserialize<SessionCookie>(Reader, SerializedObject.FromByteArray(nullBytes));

            Assert.Equal(emptyBytes, nullBytes);
            Assert.Equal(string.Empty, read.SessionId);
            Assert.Equal(string.Empty, read.UserName);
            Assert.Equal(string.Empty, read.BlockingDescription);
        }

        [Fact]
        public void TruncatedDataFailsAsSerializationException()
        {
            var bytes = CustomSerializer.Instance.Serialize<SessionCookie>(Writer, new SessionCookie { SessionId = "session", ClientInfo = NewClientInfo() }).ToByteArray();
            Array.Resize(ref bytes, bytes.Length - 3);
            var truncated = SerializedObject.FromByteArray(bytes);

            Assert.Throws<SerializationException>(() => CustomSerializer.Instance.Deserialize<SessionCookie>(Reader, truncated));
            Assert.False(CustomSerializer.Instance.TryDeserialize<SessionCookie>(Reader, truncated, out var result));
            Assert.Null(result);
        }
    }
}
