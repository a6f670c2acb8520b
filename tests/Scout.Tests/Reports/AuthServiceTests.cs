using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using static Scout.Tests.Apps.HttpPackageRepositoryTests;
using Xunit;

namespace Scout.Tests.Reports
{
    /// <summary>
    /// The report service's token request (017 AuthService) against a local token endpoint that
    /// answers as an OAuth server does (the package tests' local server): the form fields and the client's Basic credentials in, the
    /// token JSON out.
    /// </summary>
    public class AuthServiceTests
    {
        private static readonly Guid ClientId = new Guid("6F0F3C2A-1B7E-4C55-9A0B-2D4E8C1F7A11");

        [Fact]
        public async Task GetToken_PostsPasswordGrant_ReusesToken_AndRefreshesWithRefreshToken()
        {
            var requests = new List<string>();
            using (var server = new PackageServer((path, form) =>
            {
                requests.Add(form);
                var n = requests.Count;
                return "{\"access_token\":\"access-" + n + "\",\"refresh_token\":\"refresh-" + n + "\",\"expires_in\":3600,\"token_type\":\"bearer\"}";
            }))
            {
                IAuthService service = new AuthService(server.Address + "/token/", ClientId, "secret", "operator", "pass word");

                Assert.Equal("access-1", await service.GetTokenAsync(CancellationToken.None));
                // A held token is given again without asking the server.
                Assert.Equal("access-1", await service.GetTokenAsync(CancellationToken.None));
                Assert.Equal("access-2", await service.GetTokenAsync(CancellationToken.None, true));

                Assert.Equal(2, requests.Count);
                Assert.Contains("grant_type=password", requests[0]);
                Assert.Contains("username=operator", requests[0]);
                Assert.Contains("password=pass+word", requests[0]);
                Assert.Contains("grant_type=refresh_token", requests[1]);
                Assert.Contains("refresh_token=refresh-1", requests[1]);
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(ClientId + ":secret")), server.LastAuthorization);
            }
        }

        [Fact]
        public async Task GetToken_RefusedByServer_GivesNull()
        {
            using (var server = new PackageServer((path, form) => null, 401))
            {
                IAuthService service = new AuthService(server.Address + "/token/", ClientId, "secret", "operator", "wrong");

                Assert.Null(await service.GetTokenAsync(CancellationToken.None));
            }
        }
    }
}
