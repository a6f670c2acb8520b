/*
 * An immutable input/output pair for calibration tables, ordered by input and then by output, so
 * points with equal input still sort the same way each time.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  [DataContract]
  public struct CalibrationPoint : IComparable<CalibrationPoint> {
    public CalibrationPoint(double inputValue, double outputValue) : this() {
      InputValue = inputValue;
      OutputValue = outputValue;
    }
    /// <summary>
    /// EmitDefaultValue = false leaves a zero value out of the data contract output; reading it
    /// back gives the default of zero, so nothing is lost.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double InputValue { get; private set; }
    [DataMember(EmitDefaultValue = false)]
    public double OutputValue { get; private set; }

    #region Implementation of IComparable<in CalibrationPoint>

    public int CompareTo(CalibrationPoint other) {
      var inputComp = InputValue.CompareTo(other.InputValue);
      if (inputComp != 0) {
        return inputComp;
      }
      return OutputValue.CompareTo(other.OutputValue);
    }

    #endregion

    public static bool operator >(CalibrationPoint a, CalibrationPoint b) {
      return a.CompareTo(b) > 0;
    }

    public static bool operator <(CalibrationPoint a, CalibrationPoint b) {
      // Defined through > with the arguments swapped, so both operators share CompareTo; for
      // example (1,3) < (1,5), because the outputs decide when the inputs tie.
      return b > a;
    }

    #region Overrides 
    public override string ToString() {
      return string.Format("{0} -> {1}", InputValue, OutputValue);
    }
    #endregion
  }
}
