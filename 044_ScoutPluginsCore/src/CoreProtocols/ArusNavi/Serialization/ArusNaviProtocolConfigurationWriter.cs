using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi.Serialization
{
	public class ArusNaviProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
	{
		/// <summary>
		/// Writes only the null marker when data is not an ArusNaviProtocolConfiguration, including null,
		/// so the reader will find a null marker for that case.
		/// </summary>
		public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
		{
			var protocolConfiguration = data as ArusNaviProtocolConfiguration;
			// No version byte is written; any format change must still be readable by the
			// unversioned reader.
			stream.WriteNullableClass(protocolConfiguration, WriteProtocolConfiguration);
		}

		private static void WriteProtocolConfiguration(SerializationStream stream, ArusNaviProtocolConfiguration data)
		{
			stream.Write(data.AcceptUnregisteredTerminals);
		}
	}
}
