/*
 * Writes gateway port info, port settings and bare ports to a serialization stream in the layout
 * GatewayPortReader reads. Each public Write wraps its object in a nullable marker and delegates
 * to a private method. Port info writes the state as a byte, then the description, started flag
 * and settings; settings write the port and the assigned terminal array. The two pluggable
 * configurations are encoded separately by the serializer registered for the port's data source or
 * protocol type and stored as nested byte arrays. When no serializer is registered, only raw
 * configurations can be written.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Ports.Serialization
{
  /// <summary>
  /// Контроллер сериализации для конфигурации порта
  /// </summary>
  public class GatewayPortWriter : ICustomWriter<GatewayPort>,
      ICustomWriter<GatewayPortInfo>, ICustomWriter<GatewayPortSettings>
  {
      /// <summary>
      /// Запись конфигурации порта
      /// </summary>
      public void Write(SerializationStream stream, GatewayPort data)
      {
          // The public Write methods are overloads, one per supported type, chosen by the static
          // type of the argument.
          stream.WriteNullableClass(data, WritePort);
      }

      public void Write(SerializationStream stream, GatewayPortInfo data)
      {
          stream.WriteNullableClass(data, WritePortInfo);
      }

      #region ICustomWriter<GatewayPortSettings> Members

      public void Write(SerializationStream stream, GatewayPortSettings data)
      {
          stream.WriteNullableClass(data, WritePortSettings);
      }

      #endregion

      #region Private methods

      private void WritePortInfo(SerializationStream stream, GatewayPortInfo portInfo)
      {
          // The state is narrowed to one byte, matching the single ReadByte on the reader side.
          stream.Write((byte)portInfo.PortState);
          stream.Write(portInfo.PortStateDescription);
          stream.Write(portInfo.IsStarted);
          stream.WriteNullableClass(portInfo.Settings, WritePortSettings);
      }

      private void WritePortSettings(SerializationStream stream, GatewayPortSettings data)
      {
          // The port may be null; each terminal is written with the stream's own Write overload.
          stream.WriteNullableClass(data.Port, WritePort);
          stream.WriteArray(data.AssignedTerminals, stream.Write);

      }

      /// <summary>
      /// Запись конфигурации порта.
      /// </summary>
      /// <param name="stream">Поток данных.</param>
      /// <param name="data">Сериализуемый объект.</param>
      private void WritePort(SerializationStream stream, GatewayPort data)
      {
              // ID
              stream.Write(data.Id);

              // Тип порта
              stream.Write(data.DataSourceType);

              // The protocol type is written before both configurations, because the reader needs
              // both type GUIDs to pick their decoders.
              stream.Write(data.ProtocolType);

              // The configuration is encoded with the serializer for DataSourceType, the same GUID
              // the reader uses to decode it.
              stream.WriteNullableClass(data.DataProviderConfiguration, 
                  configuration => WritePortConfiguration(stream, data.DataSourceType, configuration));

              stream.WriteNullableClass(data.DataProtocolConfiguration,
                  configuration => WriteProtocolConfiguration(stream, data.ProtocolType, configuration));
      }

      private void WritePortConfiguration(SerializationStream stream, Guid portType, IDeviceDataProviderConfiguration configuration)
      {
          // Получаем контроллер сериализации
          IDeviceDataProviderSerializer serializer =
              DeviceDataProviderSerializationController.Instance.GetSerializer(portType);
          // Without a registered serializer, only a RawPortConfiguration can be written, since its
          // bytes are already in final form; any other configuration raises
          // SerializationException.
          if (serializer == null)
          {
              var rawDevice = configuration as RawPortConfiguration;
              if (rawDevice == null)
                  throw new SerializationException(string.Format("GatewayPort writer for type {0} is not registered.",
                      portType));
              stream.Write(rawDevice.Data);
          }
          else
          {
              // Получаем контроллер записи
              ICustomWriter<IDeviceDataProviderConfiguration> writer = serializer.GetWriter();
              // A registered serializer that offers no writer raises the same exception.
              if (writer == null)
                  throw new SerializationException(string.Format("GatewayPort writer for type {0} is not registered.",
                      portType));

              // Записываем в поток сериализованный объект конфигурации порта
              var serializedData = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
              // The configuration is serialized into its own buffer first and written as one byte
              // array, matching ReadByteArray on the reading side.
              stream.Write(serializedData);
          }
      }

      private void WriteProtocolConfiguration(SerializationStream stream, Guid protocolType, IDeviceDataProtocolConfiguration configuration)
      {
          // Получаем контроллер сериализации
          IDeviceDataProtocolSerializer serializer =
              DeviceDataProtocolSerializationController.Instance.GetSerializer(protocolType);
          // This applies the same raw-or-registered rule as for port configurations, keyed by the
          // protocol type.
          if (serializer == null)
          {
              var rawDevice = configuration as RawProtocolConfiguration;
              if (rawDevice == null)
                  throw new SerializationException(string.Format("GatewayPort writer for protocol type {0} is not registered.",
                      protocolType));
              stream.Write(rawDevice.Data);
          }
          else
          {
              // Получаем контроллер записи
              ICustomWriter<IDeviceDataProtocolConfiguration> writer = serializer.GetWriter();
              if (writer == null)
                  throw new SerializationException(string.Format("GatewayPort writer for protocol type {0} is not registered.",
                      protocolType));

              // Записываем в поток сериализованный объект конфигурации протокола
              var serializedData = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
              // The encoded protocol configuration is stored as a nested byte array, matching
              // ReadProtocolConfiguration.
              stream.Write(serializedData);
          }
      }
      #endregion
  }
}
