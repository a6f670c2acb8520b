/*
 * A single typed reading: sensor type, number, display format, a ClrType tag naming the type of
 * the boxed value, and the value itself. GetValue<T> converts the boxed value to the type the
 * caller asks for.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors {

  [DataContract]
  [KnownType(typeof(SensorType))]
  [KnownType(typeof(SensorValueFormat))]
  public struct SensorValue {

    public SensorValue(SensorType sensorType, ushort number, SensorValueFormat format, ClrType valueType, ValueType value) : this() {
      SensorType = sensorType;
      Number = number;
      Format = format;
      ValueType = valueType;
      Value = value;
    }

    #region Properties

    [DataMember(EmitDefaultValue = false)]
    public SensorType SensorType { get; private set; }
    [DataMember(EmitDefaultValue = false)]
    public ushort Number { get; private set; }
    [DataMember(EmitDefaultValue = false)]
    public ClrType ValueType { get; private set; }
    [DataMember(EmitDefaultValue = false)]
    public ValueType Value { get; private set; }
    [DataMember(EmitDefaultValue = false)]
    public SensorValueFormat Format { get; private set; }

    #endregion


    public T? GetValue<T>() where T: struct {
      if (Value == null) {
        return null;
      }
      // An enum is first converted to its underlying integer type, because Convert.ChangeType
      // cannot target an enum; the boxed integer then unboxes to the enum, so a stored long 2
      // becomes the enum member with value 2.
      var type = GetUnderlyingType(typeof(T));
      return (T)Convert.ChangeType(Value, type, System.Globalization.CultureInfo.CurrentCulture);
    }

    static Type GetUnderlyingType(
      Type originalType) {
      var underlyingType = originalType;
      if (underlyingType.IsEnum) {
        underlyingType = Enum.GetUnderlyingType(underlyingType);
      }
      return underlyingType;
    }
  }
}
