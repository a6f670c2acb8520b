/*
 * Validates a track max-speed slice: a present MaxSpeedKmh is speed-checked, a missing one passes,
 * and a slice of another type yields null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMaxSpeed
{
  /// <summary>
  /// Валидатор максимального значения скорости пути.
  /// </summary>
  public class TrackMaxSpeedSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackMaxSpeedSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();
      // The slice begin is passed as the value's timestamp, since the maximum has no time of its
      // own.
      if (value.MaxSpeedKmh != null)
        CoreValidationHelper.AssertSpeedKmh("MaxSpeedKmh", value.MaxSpeedKmh.Value, sliceTimestamp.Range.Begin, errors);
      return new SliceValidationInfo(errors);
    }
  }
}
