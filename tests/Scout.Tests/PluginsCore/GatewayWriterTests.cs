using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using Scout.Plugins.Core.Translations;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Gateway state written by GatewayWriter and read by GatewayReader in the Base64 form that
    /// TerminalGatewayRepositoryHandler and TerminalGatewayRepositoryProxy pass.
    /// </summary>
    public class GatewayWriterTests
    {
        [Fact]
        public void GatewayInfo_CarriesItsPortsAndTranslations()
        {
            var info = new GatewayInfo
            {
                IsStarted = true,
                StartTime = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc),
                UpTime = TimeSpan.FromHours(3),
                MemoryUsed = 1024,
                TotalTerminals = 12,
                ActiveTerminals = 7,
                Ports = new[] { new GatewayPortInfo { PortState = GatewayPortState.Warning, PortStateDescription = "slow", IsStarted = true } },
                Translations = new[] { new GatewayTranslationInfo { TranslationState = GatewayTranslationState.OK, TranslationStateDescription = "ok", TranslatedMessagesCount = 40, EnqueuedMessagesCount = 2 } }
            };

            var base64 = CustomSerializer.Instance.SerializeBase64<GatewayInfo>(new GatewayWriter(), info);
            var read = CustomSerializer.Instance.DeserializeBase64<GatewayInfo>(new GatewayReader(), base64);

            var port = Assert.Single(read.Ports);
            Assert.Equal(GatewayPortState.Warning, port.PortState);
            Assert.Equal("slow", port.PortStateDescription);
            var translation = Assert.Single(read.Translations);
            Assert.Equal("ok", translation.TranslationStateDescription);
            Assert.Equal(40, translation.TranslatedMessagesCount);
            Assert.Equal(2, translation.EnqueuedMessagesCount);
        }
    }
}
