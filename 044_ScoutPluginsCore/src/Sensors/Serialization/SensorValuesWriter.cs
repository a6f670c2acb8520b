/*
 * Encodes SensorValue records, arrays of them and SensorDefinition records into a
 * SerializationStream, in the field order SensorValuesReader expects.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.Serialization {
  public class SensorValuesWriter : ICustomWriter<SensorValue>, ICustomWriter<SensorValue[]>, ICustomWriter<SensorDefinition> {

    public void Write(SerializationStream stream, SensorValue data) {
      WriteSensorValue(stream, data);
    }
    static void WriteSensorValue(SerializationStream stream, SensorValue sensorValue) {
      stream.Write((ushort)sensorValue.SensorType);
      stream.Write(sensorValue.Number);
      stream.Write((byte)sensorValue.Format);
      stream.Write((byte)sensorValue.ValueType);
      // The value is written by its own ValueType tag, the same tag written just before it, which
      // lets the reader know which type to read.
      stream.Write(sensorValue.Value, sensorValue.ValueType);
    }
    
    public void Write(SerializationStream stream, SensorValue[] data) {
      stream.WriteArray(data, Write);
    }

    #region Implementation of ICustomWriter<in SensorDefinition>

    public void Write(SerializationStream stream, SensorDefinition data) {
      WriteSensorDefinition(stream, data);
    }

    static void WriteSensorDefinition(SerializationStream stream, SensorDefinition data) {
      stream.Write((ushort)data.SensorType);
      // SensorNumber is nullable here, unlike SensorValue.Number, so it uses the nullable encoding
      // that the reader decodes with ReadNullable.
      stream.WriteNullable(data.SensorNumber, stream.Write);
      stream.Write((byte)data.Format);
    }

    #endregion
  }
}
