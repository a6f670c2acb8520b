/*
 * Reads a device channel as an on/off state. BitMask reduces the raw integer to a bool, and
 * IsInverted then flips it in GetValue but not in GetRawValue. The display text comes from
 * TurnedOnText or TurnedOffText, and all four settings are stored under "d_" keys next to the base
 * channel keys.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  public class DiscreteSensor : DeviceSensor<bool> {
    public override SensorType SensorType {
      get { return SensorType.Discrete; }
    }

    public bool IsInverted { get; set; }

    public string TurnedOnText { get; set; }

    public string TurnedOffText { get; set; }

    public byte BitMask { get; set; }

    public DiscreteSensor(DeviceSensorDataType? dataSourceType, ushort? sensorPort) 
      : base(dataSourceType, sensorPort)
    {
    }

    /// <summary>
    /// A sensor with no data source or port yet; reading its settings sets them.
    /// </summary>
    public DiscreteSensor() : this(null, null)
    {
    }

    #region Overrides of Sensor<bool>

    public override bool? GetValue(IDeviceData data) {
      var value = GetRawValue(data);
      if (value == null) {
        return null;
      }
      return IsInverted ? !value : value;
    }

    public override bool? GetRawValue(IDeviceData data) {
      var value = GetTerminalSensorValue<long>(data);
      if (value == null) {
        return null;
      }

      // A nonzero mask tests whether any masked bit is set: mask 4 with value 6 gives true, and
      // with value 3 gives false. A zero mask treats any positive value as on, so negative values
      // read as off.
      return BitMask > 0 ? ((BitMask & value) != 0) : (value > 0);
    }

    /// <summary>
    /// Empty text counts as unset and yields null, so the display text is null when no label is
    /// configured.
    /// </summary>
    string GetOnText()
    {
        if (string.IsNullOrEmpty(TurnedOnText))
        {
            return null;
        }
        else
        {
            return TurnedOnText;
        }
    }    

    string GetOffText()
    {
        if (string.IsNullOrEmpty(TurnedOffText))
        {
            return null;
        }
        else
        {
            return TurnedOffText;
        }
    }

    public override string GetDisplayText(bool? value)
    {
        if (!value.HasValue)
        {
            return base.GetDisplayText(null);
        }

        return value.Value == false ? GetOffText() : GetOnText();
    }

    #endregion

    public static bool? GetValue(SensorValue value) {
      return GetValue<bool>(value);
    }

    #region Implementation of ISupportSerializations

    public override IDictionary<string, string> SerializeSettings()
    {
      return new Dictionary<string, string>(base.SerializeSettings())
        {
          {"d_mask", BitMask.ToString()},
          {"d_inv",IsInverted.ToString()},
          {"d_ton",TurnedOnText??string.Empty},
          {"d_toff",TurnedOffText??string.Empty},
        };
    }

    public override void DeserializeSettings(IDictionary<string, string> data)
    {
      base.DeserializeSettings(data);
      // BitMask is not reset here, so without a "d_mask" key it keeps its current value.
      IsInverted = false;
      TurnedOnText = string.Empty;
      TurnedOffText = string.Empty;
      if (data == null)
      {
        return;
      }

      if (data.ContainsKey("d_mask"))
      {
        // Convert.ToByte throws on non-numeric text or a value outside 0–255, and
        // Convert.ToBoolean accepts only "True" or "False" in any letter case, which matches what
        // SerializeSettings writes.
        BitMask = Convert.ToByte(data["d_mask"]);
      }
      if (data.ContainsKey("d_inv"))
      {
        IsInverted = Convert.ToBoolean(data["d_inv"]);
      }
      if (data.ContainsKey("d_ton"))
      {
        TurnedOnText = data["d_ton"];
      }
      if (data.ContainsKey("d_toff"))
      {
        TurnedOffText = data["d_toff"];
      }
    }

    #endregion
  }
}
