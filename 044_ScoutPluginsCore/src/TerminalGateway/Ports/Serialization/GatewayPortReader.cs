/*
 * Reads gateway port data back from a deserialization stream in the exact field order
 * GatewayPortWriter produces. Each of the three interface entry points reads a nullable wrapper,
 * then a port info, port settings or bare port. Port info nests settings, settings nest a port
 * plus a terminal array, and a port carries two pluggable configurations. Each configuration is
 * stored as a byte array and decoded with the serializer registered for the port's data source or
 * protocol type. When no serializer is registered, the bytes are kept as a raw configuration, so
 * they can be written back unchanged.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.TerminalGateway.Ports.Serialization
{
    /// <summary>
    /// Контроллер десериализации для конфигурации шлюза
    /// </summary>
    public class GatewayPortReader : ICustomReader<GatewayPort>,
        ICustomReader<GatewayPortInfo>, ICustomReader<GatewayPortSettings> 
    {
        #region ICustomReader<GatewayConfiguration> Members

        /// <summary>
        /// Explicit interface implementations let one class act as reader for three types; callers
        /// reach them only through the ICustomReader interface.
        /// </summary>
        GatewayPort ICustomReader<GatewayPort>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadPort);
        }

        #endregion

        #region ICustomReader<GatewayInfo> Members

        GatewayPortInfo ICustomReader<GatewayPortInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadPortInfo);
        }

        #region ICustomReader<GatewayPortSettings> Members

        GatewayPortSettings ICustomReader<GatewayPortSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGatewayPortSettings);
        }

        #endregion

        #endregion

        #region Private methods

        private GatewayPortInfo ReadPortInfo(DeserializationStream stream)
        {
            var state = stream.ReadByte();
            // A state value not defined in GatewayPortState falls back to 0; for example, an
            // unknown byte 200 is read as (GatewayPortState)0.
            var statusValue = Enum.IsDefined(typeof(GatewayPortState), state) ? state : 0;
            var gatewayPortState = (GatewayPortState)(byte)statusValue;
            // Description, started flag and settings follow in the same order the writer emits
            // them, so the two sides must change together.
            var stateDescription = stream.ReadString();
            var isStarted = stream.ReadBoolean();
            var settings = stream.ReadNullableClass(ReadGatewayPortSettings);

            return new GatewayPortInfo
                       {
                           Settings = settings,
                           PortState = gatewayPortState,
                           PortStateDescription = stateDescription,
                           IsStarted = isStarted
                       };
        }

        /// <summary>
        /// The port may be null; the terminal array is read element by element with the stream's
        /// device id reader.
        /// </summary>
        private GatewayPortSettings ReadGatewayPortSettings(DeserializationStream stream)
        {
            var port = stream.ReadNullableClass(ReadPort);
            var assignedTerminals = stream.ReadArray(stream.ReadDeviceId);
            return new GatewayPortSettings(port, assignedTerminals);
        }

        /// <summary>
        /// Чтение конфигурации порта.
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        private GatewayPort ReadPort(DeserializationStream stream)
        {
            // The two type GUIDs are read before the configurations because they choose the
            // serializer used to decode each configuration.
            var id = stream.ReadGuid();
            var portType = stream.ReadGuid();
            var protocol = stream.ReadGuid();
            // The lambda captures the just-read data source type, so the nested configuration is
            // decoded by that type's serializer.
            var portConfiguration = stream.ReadNullableClass(() => ReadPortConfiguration(stream, portType));
            var protocolConfiguration = stream.ReadNullableClass(() => ReadProtocolConfiguration(stream, protocol));
            return new GatewayPort()
            {
                Id = id,
                DataSourceType = portType,
                ProtocolType = protocol,
                DataProviderConfiguration = portConfiguration,
                DataProtocolConfiguration = protocolConfiguration
            };
        }

        private IDeviceDataProviderConfiguration ReadPortConfiguration(DeserializationStream stream, Guid portTypeId)
        {
                // Получаем сериализованные данные
                var portConfigurationData = stream.ReadByteArray();

                // Получаем контроллер сериализации
                IDeviceDataProviderSerializer serializer = DeviceDataProviderSerializationController.Instance.GetSerializer(portTypeId);
                // With no registered serializer, the bytes are kept as RawPortConfiguration, which
                // the writer can emit back unchanged instead of dropping the data.
                if (serializer == null) return new RawPortConfiguration { Data = portConfigurationData };

                // Получаем ридер
                ICustomReader<IDeviceDataProviderConfiguration> reader = serializer.GetReader();
                // A serializer that offers no reader stops deserialization with
                // SerializationException.
                if (reader == null)
                    throw new SerializationException(string.Format("GatewayPort reader for type {0} is not registered.", portTypeId));

                // Десериализуем в объект
                IDeviceDataProviderConfiguration result = CustomSerializer.Instance.Deserialize(reader, portConfigurationData);
                // The configuration is decoded from its own byte array, so its inner layout is
                // independent of the surrounding port stream.
                return result;
        }

        private IDeviceDataProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream, Guid protocolTypeId)
        {
                // Получаем сериализованные данные
                var protocolConfigurationData = stream.ReadByteArray();

                // Получаем контроллер сериализации
                IDeviceDataProtocolSerializer serializer = DeviceDataProtocolSerializationController.Instance.GetSerializer(protocolTypeId);
                // Protocol configurations follow the same rule: an unknown protocol type survives
                // as RawProtocolConfiguration holding the raw bytes.
                if (serializer == null)
                    return new RawProtocolConfiguration {Data = protocolConfigurationData};

                // Получаем контроллер чтения
                ICustomReader<IDeviceDataProtocolConfiguration> reader = serializer.GetReader();
                // A registered protocol serializer without a reader raises SerializationException,
                // as for port configurations.
                if (reader == null)
                    throw new SerializationException(string.Format("GatewayPort reader for protocol type {0} is not registered.", protocolTypeId)); 

                // Десериализуем в объект
                IDeviceDataProtocolConfiguration result = CustomSerializer.Instance.Deserialize(reader,
                    protocolConfigurationData);
                return result;
        }
        #endregion
    }
}
