/*
 * Reads an ArusNavi protocol configuration written as a nullable record with no version number.
 * ReadNullableClass calls ReadProtocolConfigurationWithVersion, which receives no version and only
 * forwards to ReadProtocolConfiguration. That method reads one boolean and passes it to the
 * ArusNaviProtocolConfiguration constructor.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi.Serialization
{
	public class ArusNaviProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
	{
		public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadProtocolConfigurationWithVersion);
		}

		private static ArusNaviProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream)
		{
			return ReadProtocolConfiguration(stream);
		}

		private static ArusNaviProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
		{
			return new ArusNaviProtocolConfiguration(stream.ReadBoolean());
		}
	}
}
