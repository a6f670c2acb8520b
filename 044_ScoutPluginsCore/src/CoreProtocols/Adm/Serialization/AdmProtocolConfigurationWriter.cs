/*
 * Writes an ADM protocol configuration as a nullable record stamped with a version; its body is
 * the single AcceptUnregisteredTerminals boolean, which the reader reads back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Adm.Serialization
{
	public class AdmProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
	{
		/// <summary>
		/// Must match the version the reader accepts: the reader returns null for any version other
		/// than 1.
		/// </summary>
		private const byte WriterVersion = 1;

		public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
		{
			// Types other than AdmProtocolConfiguration are written as a null marker, as null is.
			var protocolConfiguration = data as AdmProtocolConfiguration;
			stream.WriteNullableClassWithVersion(protocolConfiguration, WriterVersion, WriteProtocolConfiguration);
		}

		private static void WriteProtocolConfiguration(SerializationStream stream, AdmProtocolConfiguration data)
		{
			stream.Write(data.AcceptUnregisteredTerminals);
		}
	}
}
