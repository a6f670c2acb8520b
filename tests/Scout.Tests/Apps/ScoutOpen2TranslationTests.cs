using System;
using System.Linq;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Manager.Gateways;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.CoreTranslations;
using Scout.Plugins.Core.CoreTranslations.Scout3;
using Scout.Plugins.Core.CoreTranslations.ScoutOpen2;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Platform2.GatewayTranslations;
using Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// A ScoutOpen2 translation added on a gateway goes out with its protocol settings written by the
    /// serializer TerminalsGatewayModule registers, and the same serializer reads them back.
    /// </summary>
    public class ScoutOpen2TranslationTests
    {
        [Fact]
        public void ScoutOpen2TranslationIsSentWithItsProtocolSettings()
        {
            var module = new TerminalsGatewayModule();
            module.Plug();
            try
            {
                P2GatewayTranslationCreateRequest received = null;
                using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
                {
                    received = CustomSerializer.Instance.Deserialize<P2GatewayTranslationCreateRequest>(new P2GatewayTranslationsReader(), body);
                    return CustomSerializer.Instance.SerializeBase64(new ObjectOperationsWriter(), new ObjectIdResponse(true, 3));
                }))
                {
                    // As the translation dialog builds it: the ScoutOpen2 protocol over the TCP channel.
                    var settings = new ScoutOpen2TranslationProtocolConfiguration
                    {
                        TranslationPeriod = TimeSpan.FromSeconds(45),
                        TranslationMaxBufferSize = 250,
                        IsExternalServers = false,
                        MaxInternalQueueSize = 5000,
                        DisableSendingVirtualSensors = true
                    };
                    var request = new P2GatewayTranslationCreateRequest(2, "To partner", "", ScoutTranslations.ScoutOpen2, ScoutTranslations.Scout3,
                        settings, new Scout3TranslationChannelConfiguration { Host = "partner", Port = 9000 }, new[] { 7 });

                    var repository = new HttpP2TerminalGatewayRepository(new ScoutHttpConnection(new Uri(server.Address), false));
                    Assert.Equal(3, repository.CreateGatewayTranslation(request).Id);

                    var read = Assert.IsType<ScoutOpen2TranslationProtocolConfiguration>(received.ProtocolConfiguration);
                    Assert.Equal(new object[] { TimeSpan.FromSeconds(45), 250, false, 5000, true },
                        new object[] { read.TranslationPeriod, read.TranslationMaxBufferSize, read.IsExternalServers, read.MaxInternalQueueSize, read.DisableSendingVirtualSensors });
                    Assert.Equal(new[] { 7 }, received.AssignedTerminals.ToArray());
                }
            }
            finally
            {
                module.UnPlug();
            }
        }
    }
}
