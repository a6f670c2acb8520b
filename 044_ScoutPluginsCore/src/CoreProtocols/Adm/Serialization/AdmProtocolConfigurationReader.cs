/*
 * Reads an ADM protocol configuration written by AdmProtocolConfigurationWriter.
 * ReadNullableClassWithVersion supplies the stored version to
 * ReadProtocolConfigurationWithVersion. For version 1 that method reads one boolean into a new
 * configuration; for any other version it returns null without reading a body.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Adm.Serialization
{
	public class AdmProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
	{
		public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProtocolConfigurationWithVersion);
		}

		private static AdmProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream, byte version)
		{
			if (version == 1)
			{
				return ReadProtocolConfigurationV1(stream);
			}
			return null;
		}

		private static AdmProtocolConfiguration ReadProtocolConfigurationV1(DeserializationStream stream)
		{
			return new AdmProtocolConfiguration(stream.ReadBoolean());
		}
	}
}
