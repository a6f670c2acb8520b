/*
 * Pairs the ArusNavi configuration reader and writer: each serializer creates one of each when
 * constructed and returns those same instances from every GetReader and GetWriter call, so
 * repeated calls share state-free objects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi.Serialization
{
	public class ArusNaviProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
	{
		private readonly ArusNaviProtocolConfigurationReader _reader = new ArusNaviProtocolConfigurationReader();

		private readonly ArusNaviProtocolConfigurationWriter _writer = new ArusNaviProtocolConfigurationWriter();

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
