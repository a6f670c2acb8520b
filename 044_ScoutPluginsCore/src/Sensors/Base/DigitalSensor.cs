/*
 * Exposes a device channel's value as a ScoutString, with no calibration or mapping. GetValue
 * returns the raw channel value as is, and the display text is that string, or the base text when
 * there is no value.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  public class DigitalSensor : DeviceSensor<ScoutString>
  {

    public override SensorType SensorType {
      get { return SensorType.Digital; }
    }

    public DigitalSensor(DeviceSensorDataType? dataSourceType, ushort? sensorPort) 
      : base(dataSourceType, sensorPort)
    {
    }

    /// <summary>
    /// A sensor with no data source or port yet; reading its settings sets them.
    /// </summary>
    public DigitalSensor() : this(null, null)
    {
    }

    public override string GetDisplayText(ScoutString? value)
    {
        if (!value.HasValue)
        {
            return base.GetDisplayText(null);
        }
        else
        {
            return value.Value.ToString();
        }
    }

    public override ScoutString? GetValue(IDeviceData data) {
      var value = GetRawValue(data);
      // Both branches yield the raw value, so this returns the same as GetRawValue.
      return value == null ? null : value;
    }

    public static ScoutString? GetValue(SensorValue value) {
      return GetValue<ScoutString>(value);
    }
  }  
}
