using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Net.Communication.Serialization;
using Scout.Infrastructure.Serialization;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// A command between connected components, as the repository proxies hand it to a
    /// communicator.
    /// </summary>
    public class CommunicatorMessageTests
    {
        [Fact]
        public void MessageRoundTripsWithoutItsRecipient()
        {
            var message = new CommunicatorMessage("olap", "get_slices", "AAEC")
            {
                SessionId = "s-1",
                FromId = new ScoutId(Guid.NewGuid(), new ScoutVersion(1, 2)),
                ToId = new ScoutId(Guid.NewGuid(), new ScoutVersion(3))
            };

            var data = CustomSerializer.Instance.Serialize(new CommunicatorMessageWriter(), message);
            var read = CustomSerializer.Instance.Deserialize(new CommunicatorMessageReader(), data.ToByteArray());

            Assert.Equal("s-1", read.SessionId);
            Assert.Equal(message.FromId, read.FromId);
            Assert.Equal("olap", read.Handler);
            Assert.Equal("get_slices", read.Method);
            Assert.Equal("AAEC", read.Argument);
            Assert.Equal(default(ScoutId), read.ToId);
            Assert.Null(CustomSerializer.Instance.Deserialize(new CommunicatorMessageReader(),
                CustomSerializer.Instance.Serialize(new CommunicatorMessageWriter(), null).ToByteArray()));
        }
    }
}
