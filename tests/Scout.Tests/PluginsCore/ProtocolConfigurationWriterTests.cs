using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreProtocols.Adm.Serialization;
using Scout.Plugins.Core.CoreProtocols.ArusNavi.Serialization;
using Scout.Plugins.Core.CoreProtocols.Galileo.Serialization;
using Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization;
using Scout.Plugins.Core.CoreProtocols.Omnicomm.Serialization;
using Scout.Plugins.Core.CoreProtocols.ScoutData.Serialization;
using Scout.Plugins.Core.CoreProtocols.ScoutOpen.Serialization;
using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization;
using Scout.Plugins.Core.CoreProtocols.Teltonika.Serialization;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// A protocol configuration written by the writer of its protocol serializer reads back with
    /// the reader of the same serializer, as the gateway port writer and reader pass it.
    /// </summary>
    public class ProtocolConfigurationWriterTests
    {
        public static IEnumerable<object[]> Serializers()
        {
            yield return new object[] { new AdmProtocolConfigurationSerializer() };
            yield return new object[] { new ArusNaviProtocolConfigurationSerializer() };
            yield return new object[] { new GalileoProtocolConfigurationSerializer() };
            yield return new object[] { new NavtelecomProtocolConfigurationSerializer() };
            yield return new object[] { new OmnicommProtocolConfigurationSerializer() };
            yield return new object[] { new ScoutDataProtocolConfigurationSerializer() };
            yield return new object[] { new ScoutOpenProtocolConfigurationSerializer() };
            yield return new object[] { new TaltetixIPS_2_0_ProtocolConfigurationSerializer() };
            yield return new object[] { new TeltonikaProtocolConfigurationSerializer() };
        }

        [Theory]
        [MemberData(nameof(Serializers))]
        public void NullConfiguration_ReadsBackAsNull(IDeviceDataProtocolSerializer serializer)
        {
            var serialized = CustomSerializer.Instance.Serialize(serializer.GetWriter(), null);

            Assert.Null(CustomSerializer.Instance.Deserialize(serializer.GetReader(), serialized));
        }

        [Theory]
        [MemberData(nameof(Serializers))]
        public void ConfigurationOfAnotherProtocol_ReadsBackAsNull(IDeviceDataProtocolSerializer serializer)
        {
            var serialized = CustomSerializer.Instance.Serialize(serializer.GetWriter(), new RawProtocolConfiguration { Data = new byte[] { 1 } });

            Assert.Null(CustomSerializer.Instance.Deserialize(serializer.GetReader(), serialized));
        }
    }
}
