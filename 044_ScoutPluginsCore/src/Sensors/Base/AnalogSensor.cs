/*
 * Turns a device channel's numeric reading into a calibrated double. GetValue takes the raw value
 * found by DeviceSensor and maps it through CalibrationTable, which returns null for a reading
 * outside the table's range. MeasureUnit and the table are stored in the settings dictionary under
 * "a_mu" and "a_ct", next to the base channel keys. DeserializeSettings reads the base keys first,
 * then resets the unit and the table before applying its own keys.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  public class AnalogSensor : DeviceSensor<double>
  {

    #region Constructor

    /// <summary>
    /// A sensor with no data source or port yet; reading its settings sets them.
    /// </summary>
    public AnalogSensor() : this(null, null)
    {
    }

    public AnalogSensor(DeviceSensorDataType? dataSourceType, ushort? sensorPort) : base(dataSourceType, sensorPort)
    {
      // The default table leaves every input unchanged between -65535 and 65535, and a reading
      // outside that span gives null from GetValue.
      CalibrationTable = new CalibrationTable()
        {
          SortedCalibrationPoints = new [] { new CalibrationPoint(-65535, -65535), new CalibrationPoint(65535, 65535) }
        };
    }

    #endregion

    public override SensorType SensorType {
      get { return SensorType.Analog; }
    }

    #region Properties

    public string MeasureUnit { get; set; }

    public CalibrationTable CalibrationTable { get; set; }

    #endregion

    public override string GetDisplayText(double? value)
    {
        if (!value.HasValue)
        {
            return base.GetDisplayText(null);
        }
        else
        {
            // The format string has a literal leading space and one decimal in the current
            // culture, so 3.14159 becomes " 3.1".
            return $"{value.Value: 0.0}";
        }
    }

    public override double? GetValue(IDeviceData data) {
      var value = GetRawValue(data);
      if (value == null) {
        return null;
      }
      // convert the raw value using the calibration table
      if (CalibrationTable != null)
      {
        return CalibrationTable.GetInterpolatedValue(value.Value);
      }
      else
      {
        return value;
      }
    }

    #region Implementation

    public override IDictionary<string, string> SerializeSettings()
    {
      return new Dictionary<string, string>(base.SerializeSettings())
        {
          {"a_mu", MeasureUnit ?? string.Empty},
          {"a_ct",CalibrationTable != null? CalibrationTable.Serialize(): string.Empty},
        };
    }

    public override void DeserializeSettings(IDictionary<string, string> data)
    {
      base.DeserializeSettings(data);
      MeasureUnit = string.Empty;
      // An empty table has fewer than two points, so when "a_ct" is missing every reading passes
      // through with no range limit, unlike the constructor's default.
      CalibrationTable = new CalibrationTable();

      if (data == null)
      {
        return;
      }

      if (data.ContainsKey("a_mu"))
      {
        MeasureUnit = data["a_mu"];
      }
      if (data.ContainsKey("a_ct"))
      {
        CalibrationTable.Deserialize(data["a_ct"]);
      }
    }

    #endregion

    public static double? GetValue(SensorValue value) {
      return GetValue<double>(value);
    }
  }
}
