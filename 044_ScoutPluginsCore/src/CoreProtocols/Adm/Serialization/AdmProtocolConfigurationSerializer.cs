/*
 * Pairs the ADM configuration reader and writer: each serializer creates one of each when
 * constructed and returns those same instances from every GetReader and GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Adm.Serialization
{
	public class AdmProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
	{
		private readonly AdmProtocolConfigurationReader _reader = new AdmProtocolConfigurationReader();

		private readonly AdmProtocolConfigurationWriter _writer = new AdmProtocolConfigurationWriter();

		public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
		{
			return _reader;
		}

		public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
		{
			return _writer;
		}
	}
}
