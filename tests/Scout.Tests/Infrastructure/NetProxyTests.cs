using System;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Net.PlatformHttp;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Tests.Apps;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// The HTTP proxies to the application server and the platform: a body that cannot be
    /// written is not sent, a reply that cannot be read is an error, and the connection's relogin.
    /// </summary>
    public class NetProxyTests
    {
        [Fact]
        public async Task PlatformProxySendsNoUnwritableBodyAndFailsOnAnUnreadableReply()
        {
            var handler = new ReplyHandler("{\"Id\":");
            var proxy = new PlatformHttpProxy("http://platform", new PlatformHttpClient(new HttpClient(handler)));
            proxy.RegisterCustomSerialization<Request>(new FailingWriter(), null);

            await Assert.ThrowsAsync<SerializationException>(() => proxy.PostAsync<Request, Reply>(new Request(), "/start"));
            Assert.Equal(0, handler.Requests);
            await Assert.ThrowsAsync<InvalidOperationException>(() => proxy.GetAsync<Reply>("/state"));
        }

        [Fact]
        public void ScoutProxySendsNoUnwritableBodyAndFailsOnAnUnreadableReply()
        {
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) => "{\"Id\":"))
            {
                var proxy = new ScoutHttpProxy(new ScoutHttpConnection(new Uri(server.Address), false), "items");
                proxy.RegisterCustomSerialization<Request>(new FailingWriter(), null);

                Assert.Throws<SerializationException>(() => proxy.Post(new Request(), "/1"));
                Assert.Empty(server.Requests);
                Assert.Throws<SerializationException>(() => proxy.Get<Reply>("/1"));
            }
        }

        [Fact]
        public void FailedForcedReloginIsReportedAndCanBeRetried()
        {
            var calls = 0;
            var connection = new ScoutHttpConnection(new Uri("http://127.0.0.1:1"), true)
            {
                RefreshTokenFunc = token =>
                {
                    calls++;
                    throw new WebException("refused");
                }
            };

            Assert.Throws<ScoutHttpException>(() => connection.ForcedRelogin());
            Assert.True(connection.IsDisconnected);
            Assert.Throws<ScoutHttpException>(() => connection.ForcedRelogin());
            Assert.Equal(2, calls);
        }

        public class Request
        {
        }

        [DataContract]
        public class Reply
        {
            [DataMember]
            public int Id { get; set; }
        }

        private sealed class FailingWriter : ICustomWriter<Request>
        {
            public void Write(SerializationStream stream, Request data)
            {
                throw new NotSupportedException();
            }
        }

        private sealed class ReplyHandler : HttpMessageHandler
        {
            private readonly string _reply;

            public ReplyHandler(string reply)
            {
                _reply = reply;
            }

            public int Requests { get; private set; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests++;
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_reply) });
            }
        }
    }
}
