/*
 * Base for sensors bound to one device channel, which DeviceSensorInfo identifies by data source
 * type and port. GetTerminalSensorValue picks the matching entry out of a device data packet and
 * converts it to the requested struct type. Subclasses may call it with a type other than T and
 * then post-process the result, as the discrete sensor does. The channel identity round-trips
 * through the "ch_type" and "ch_port" settings keys.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  public abstract class DeviceSensor<T> : Sensor<T> where T : struct {
    public DeviceSensorInfo DeviceSensorInfo { get; set; }

    protected DeviceSensor(DeviceSensorDataType? dataSourceType, ushort? sensorPort) {
      DeviceSensorInfo = new DeviceSensorInfo(dataSourceType, sensorPort);
    }

    protected DeviceSensor(DeviceSensorInfo sensor) {
      DeviceSensorInfo = sensor;
    }

    public override T? GetValue(IDeviceData data) {
      return GetTerminalSensorValue<T>(data);
    }

    public override T? GetRawValue(IDeviceData data) {
      return GetTerminalSensorValue<T>(data);
    }

    protected T1? GetTerminalSensorValue<T1>(IDeviceData data) where T1 : struct {
      if (data == null || data.Sensors == null || data.Sensors.Count == 0) {
        return null;
      }
      // Scanning from the end means the last matching entry in the list wins when several match;
      // the first match found ends the search either way.
      for (var i = data.Sensors.Count - 1; i >= 0; i--) {
        var sensorData = data.Sensors[i];
        if (SensorManager.Instance.CheckSensorInfo(data.DeviceId.DeviceType, DeviceSensorInfo,
          new DeviceSensorInfo(sensorData.DataSourceType, sensorData.SensorPort))) {
          try {
            if (sensorData.Value == null) {
              return null;
            }
            if (typeof(T1) == typeof(Scout.Infrastructure.Serialization.ScoutString))
              return (T1)(object)(Scout.Infrastructure.Serialization.ScoutString)sensorData.Value.ToString();
            // A failed conversion is caught below and turned into null, for example a long 300
            // that overflows a byte; string values are parsed in the current culture.
            return (T1) Convert.ChangeType(sensorData.Value, typeof (T1), CultureInfo.CurrentCulture);
          }
          catch (Exception) {
            return null;
          }
        }
      }
      return null;
    }

    public override IDictionary<string, string> SerializeSettings() {
      return new Dictionary<string, string>(base.SerializeSettings()) {
        {
          "ch_type",
          (DeviceSensorInfo.DataSourceType == null)
            ? string.Empty
            : (((ushort) DeviceSensorInfo.DataSourceType).ToString(CultureInfo.InvariantCulture))
        }, {
          "ch_port",
          (DeviceSensorInfo.SensorPort == null)
            ? string.Empty
            : ((int) DeviceSensorInfo.SensorPort).ToString(CultureInfo.InvariantCulture)
        }
      };
    }

    public override void DeserializeSettings(IDictionary<string, string> data) {
      base.DeserializeSettings(data);
      DeviceSensorDataType? channelType = null;
      ushort? channelPort = null;
      if (data != null && data.ContainsKey("ch_type")) {
        var val = data["ch_type"];
        channelType = (string.IsNullOrEmpty(val))
          ? (DeviceSensorDataType?) null
          : (DeviceSensorDataType) Convert.ToUInt16(val);
      }
      if (data != null && data.ContainsKey("ch_port")) {
        var val = data["ch_port"];
        // Convert.ToUInt16 throws on bad or out-of-range text, and nothing here catches it.
        channelPort = (string.IsNullOrEmpty(val)) ? (ushort?) null : Convert.ToUInt16(val);
      }
      // Replaced even when the keys are absent, so a missing key resets the type or port to null.
      DeviceSensorInfo = new DeviceSensorInfo(channelType, channelPort);
    }
  }
}
