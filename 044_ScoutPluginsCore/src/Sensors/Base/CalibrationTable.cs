/*
 * Maps raw readings to calibrated values by linear interpolation between points kept sorted by
 * input. Points set through the SortedCalibrationPoints setter are reordered, and that includes
 * Deserialize; the IEnumerable constructor sorts them itself. GetInterpolatedValue relies on this
 * order to take the first and last points as the range and to search the intervals from left to
 * right. Serialize and Deserialize exchange the points as an invariant-culture text list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base
{
  [DataContract]
  public class CalibrationTable
  {
    private CalibrationPoint[] _sortedCalibrationPoints;
    [DataMember(EmitDefaultValue = false)]
    public CalibrationPoint[] SortedCalibrationPoints
    {
      get { return _sortedCalibrationPoints; }
      set { _sortedCalibrationPoints = SortByInput(value); }
    }

    private static CalibrationPoint[] SortByInput(CalibrationPoint[] points)
    {
      if (points == null)
      {
        return null;
      }
      // An array of zero or one point is kept as the same instance, not copied.
      if (points.Length < 2)
      {
        return points;
      }
      if (points.Length == 2)
      {
        if (!(points[0].InputValue <= points[1].InputValue))
        {
          return new[] { points[1], points[0] };
        }
        return new[] { points[0], points[1] };
      }
      // Sorting a clone leaves the caller's array untouched; Array.Sort is not stable, so points
      // with equal input may swap places.
      var sortedPoints = (CalibrationPoint[])points.Clone();
      Array.Sort(sortedPoints, (point1, point2) => point1.InputValue.CompareTo(point2.InputValue));
      return sortedPoints;
    }

    #region Constructors

    public CalibrationTable()
    {
      SortedCalibrationPoints = new CalibrationPoint[0];
    }

    public CalibrationTable(IEnumerable<CalibrationPoint> calibrationPoints)
    {
      // Bypasses the setter; OrderBy is stable, so equal inputs keep the order they were given in.
      _sortedCalibrationPoints = calibrationPoints.OrderBy(item => item.InputValue).ToArray();
    }

    #endregion

    public double? GetInterpolatedValue(double inputValue)
    {
      // With fewer than two points there is no interval, so the reading passes through unchanged.
      if (_sortedCalibrationPoints == null || _sortedCalibrationPoints.Length < 2)
      {
        return inputValue;
      }
      var minimum = _sortedCalibrationPoints[0];
      var maximum = _sortedCalibrationPoints[_sortedCalibrationPoints.Length - 1];

      if (inputValue < minimum.InputValue)
      {
        return null;
      }
      if (inputValue > maximum.InputValue)
      {
        return null;
      }

      var intervalIndex = -1;
      for (int i = 0; i + 1 < _sortedCalibrationPoints.Length; i++)
      {
        if (_sortedCalibrationPoints[i].InputValue <= inputValue && inputValue <= _sortedCalibrationPoints[i + 1].InputValue)
        {
          intervalIndex = i;
          break;
        }
      }

      // Reached for NaN input, since every comparison with NaN is false, so NaN passes through.
      if (intervalIndex == -1)
      {
        return inputValue;
      }

      var x1 = _sortedCalibrationPoints[intervalIndex].InputValue;
      var x2 = _sortedCalibrationPoints[intervalIndex + 1].InputValue;
      var y1 = _sortedCalibrationPoints[intervalIndex].OutputValue;
      var y2 = _sortedCalibrationPoints[intervalIndex + 1].OutputValue;

      if (x1.Equals(x2))
      {
        // avoid zero divide
        return y1;
      }

      // Linear interpolation: points (0,0) and (10,100) with input 2.5 give 100/10*2.5+0 = 25.
      return (y2 - y1) / (x2 - x1) * (inputValue - x1) + y1;
    }

    #region Serialization

    public string Serialize() {
      var points = SortedCalibrationPoints ?? new CalibrationPoint[0];
      // Produces text such as "0:0;10:100", the same in every culture.
      return string.Join(";", points.Select(p =>
          p.InputValue.ToString(CultureInfo.InvariantCulture) + ":" +
          p.OutputValue.ToString(CultureInfo.InvariantCulture)));
    }

    public void Deserialize(string data) {
      if (data == null) {
        return;
      }

      var newPoints = new List<CalibrationPoint>();
      var pointsArray = data.Split(';');
      foreach (var pointStr in pointsArray) {
        var pointData = pointStr.Split(':');
        // Entries with fewer than two ':' parts are skipped, including the single empty entry an
        // empty string gives; any parts after the second are ignored.
        if (pointData.Length >= 2) {
          var point = new CalibrationPoint(ConvertHelper.ParseToDouble(pointData[0]),
            ConvertHelper.ParseToDouble(pointData[1]));
          newPoints.Add(point);
        }
      }

      SortedCalibrationPoints = newPoints.ToArray();
    }
    #endregion
  }
}
