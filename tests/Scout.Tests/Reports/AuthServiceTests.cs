using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using Xunit;

namespace Scout.Tests.Reports
{
    /// <summary>
    /// The report service's token request (017 AuthService) against a local token endpoint that
    /// answers as an OAuth server does: the form fields and the client's Basic credentials in, the
    /// token JSON out.
    /// </summary>
    public class AuthServiceTests
    {
        private static readonly Guid ClientId = new Guid("6F0F3C2A-1B7E-4C55-9A0B-2D4E8C1F7A11");

        [Fact]
        public async Task GetToken_PostsPasswordGrant_ReusesToken_AndRefreshesWithRefreshToken()
        {
            var requests = new List<string>();
            using (var server = new TokenEndpoint(requests, (form, n) =>
                "{\"access_token\":\"access-" + n + "\",\"refresh_token\":\"refresh-" + n + "\",\"expires_in\":3600,\"token_type\":\"bearer\"}"))
            {
                IAuthService service = new AuthService(server.Address, ClientId, "secret", "operator", "pass word");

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
            using (var server = new TokenEndpoint(new List<string>(), (form, n) => null))
            {
                IAuthService service = new AuthService(server.Address, ClientId, "secret", "operator", "wrong");

                Assert.Null(await service.GetTokenAsync(CancellationToken.None));
            }
        }

        /// <summary>
        /// Answers each POST with the JSON the reply function gives, or 401 when it gives null.
        /// </summary>
        private sealed class TokenEndpoint : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public TokenEndpoint(List<string> requests, Func<string, int, string> reply)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                Address = "http://127.0.0.1:" + port + "/token/";
                _listener.Prefixes.Add(Address);
                _listener.Start();
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = _listener.GetContext(); }
                        catch (Exception) { return; }

                        string form;
                        using (var reader = new StreamReader(context.Request.InputStream))
                            form = reader.ReadToEnd();
                        requests.Add(form);
                        LastAuthorization = context.Request.Headers["Authorization"];

                        var json = reply(form, requests.Count);
                        context.Response.StatusCode = json == null ? 401 : 200;
                        var body = Encoding.UTF8.GetBytes(json ?? "{\"error\":\"invalid_grant\"}");
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
            }

            public string Address { get; }

            public string LastAuthorization { get; private set; }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
