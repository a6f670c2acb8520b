/*
 * Decodes SensorValue records, arrays of them and SensorDefinition records from a
 * DeserializationStream. The fields come in a fixed order that must match SensorValuesWriter
 * exactly: ushort sensor type, ushort number, byte format, byte ClrType tag, then the value read
 * by that tag. Definitions carry a nullable port and no value.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.Serialization {
  public class SensorValuesReader : ICustomReader<SensorValue>, ICustomReader<SensorValue[]>, ICustomReader<SensorDefinition> {
    public SensorValue Read(DeserializationStream stream) {
      return ReadSensorValue(stream);
    }

    static SensorValue ReadSensorValue(DeserializationStream stream) {
      var sensorType = (SensorType)stream.ReadUInt16();
      var port = stream.ReadUInt16();
      var format = (SensorValueFormat)stream.ReadByte();
      var valueType = (ClrType)stream.ReadByte();
      var value = stream.ReadObject(valueType);
      return new SensorValue(sensorType, port, format, valueType, value);
    }

    /// <summary>
    /// Implemented explicitly because the three Read methods differ only in return type, and C#
    /// cannot overload on return type alone.
    /// </summary>
    SensorValue[] ICustomReader<SensorValue[]>.Read(DeserializationStream stream) {
      return stream.ReadArray(Read);
    }

    public SensorDefinition ReadSensorValueDefinition(DeserializationStream stream) {
      var sensorType = (SensorType)stream.ReadUInt16();
      var port = stream.ReadNullable(stream.ReadUInt16);
      var format = (SensorValueFormat)stream.ReadByte();
      return new SensorDefinition(sensorType, port, format);
    }
    SensorDefinition ICustomReader<SensorDefinition>.Read(DeserializationStream stream) {
      return ReadSensorValueDefinition(stream);
    }
  }
}
