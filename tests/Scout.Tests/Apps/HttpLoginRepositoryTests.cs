using System;
using System.Linq;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.CustomSettings.Serialization;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreHttpRepositories;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// Login opens the session whose id every later request of the connection carries; logout
    /// ends it.
    /// </summary>
    public class HttpLoginRepositoryTests
    {
        [Fact]
        public void LoginOpensTheSessionThatLaterRequestsCarryAndLogoutEndsIt()
        {
            string sentLogin = null;
            var cookie = new SessionCookie { SessionId = "s-42", IsAuthenticated = true, IsAuthorized = true };
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/login/2")
                    sentLogin = CustomSerializer.Instance.DeserializeBase64<UserInfo>(new AuthorizationReader(), body).Login;
                return path.StartsWith("/login") ? CustomSerializer.Instance.SerializeBase64<SessionCookie>(new AuthorizationWriter(), cookie) : null;
            }))
            {
                var connection = new ScoutHttpConnection(new Uri(server.Address), true);
                var repository = new HttpLoginRepository(connection);

                var session = repository.Login(new UserInfo { Login = "operator", Password = "p" });
                Assert.Equal("operator", sentLogin);
                Assert.Equal("s-42", session.SessionId);
                Assert.True(connection.IsConnected);

                Assert.Equal("s-42", repository.GetCurrentUser().SessionId);
                repository.Logout();
                Assert.False(connection.IsConnected);

                Assert.Equal(new[] { "PUT /login/2 ", "GET /login/ s-42", "DELETE /login/ s-42" }, server.Requests.ToArray());
                Assert.Null(repository.Login(null));
            }
        }

        [Fact]
        public void RefusedSessionIsRenewedByLoggingInAgainAndTheRequestRepeated()
        {
            var logins = 0;
            var refused = false;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/login/2")
                    return CustomSerializer.Instance.SerializeBase64<SessionCookie>(new AuthorizationWriter(),
                        new SessionCookie { SessionId = "s-" + ++logins, IsAuthenticated = true, IsAuthorized = true });
                // The first session has expired on the server.
                if (!refused)
                {
                    refused = true;
                    return null;
                }
                return CustomSerializer.Instance.SerializeBase64<ClientSettingsDtoCollection>(new ClientSettingsDtoWriter(),
                    new ClientSettingsDtoCollection { ClientSettings = new[] { new ClientSettingsDto { SettingsTypeId = Guid.Empty, Data = new byte[] { 1 } } } });
            }, 401))
            {
                var connection = new ScoutHttpConnection(new Uri(server.Address), true);
                var login = new HttpLoginRepository(connection);
                // As the apps register it after their first login.
                RepositoryController.Instance.RegisterRepository<ILoginRepository>(login);
                try
                {
                    login.Login(new UserInfo { Login = "operator", Password = "p" });

                    var settings = new HttpSettingsRepository(connection).GetAllSettings();

                    Assert.Equal(new byte[] { 1 }, settings.ClientSettings[0].Data);
                    Assert.Equal("s-2", connection.GetCurrentSession().SessionId);
                    Assert.Equal(new[] { "PUT /login/2 ", "GET /V0/client_settings/R/ s-1", "PUT /login/2 s-1", "GET /V0/client_settings/R/ s-2" }, server.Requests.ToArray());
                }
                finally
                {
                    RepositoryController.Instance.UnRegisterRepository<ILoginRepository>();
                }
            }
        }
    }
}
