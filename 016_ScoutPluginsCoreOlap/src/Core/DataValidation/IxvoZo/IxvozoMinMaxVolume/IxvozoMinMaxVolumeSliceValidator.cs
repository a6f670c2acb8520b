/*
 * Checks a min/max volume slice tank by tank. For each non-null tank entry, the minimum and
 * maximum points are checked when present: the timestamp goes to the in-slice date check and the
 * fuel volume goes to the total-volume check. Every finding goes into one shared list, which
 * becomes the result. A slice of any other type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.IxvoZo.IxvozoMinMaxVolume
{
    /// <summary>
    /// Валидатор среза данных анализа заправки/сливов в ПетролХ.
    /// </summary>
    public class IxvozoMinMaxVolumeSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, so the validator answers null
            // rather than an empty result.
            var productionSlice = slice as IxvozoMinMaxVolumeSlice;
            if (productionSlice == null)
            {
                return null;
            }

            var errors = new List<SliceValidationErrorInfo>();

            foreach (var pair in productionSlice.Tanks)
            {
                var sliceTank = pair.Value;
                // A null tank entry is skipped, and no error is recorded for it.
                if (sliceTank != null)
                {
                    // Every error from this tank carries its dictionary key, so key 3 gives
                    // "tank_3".
                    var context = string.Format("tank_{0}", pair.Key);

                    if (sliceTank.MinPoint.HasValue)
                    {
                        CoreValidationHelper.AssertDateTimeInSlice(
                            "MinPoint.Timestamp", sliceTank.MinPoint.Value.Timestamp, sliceTimestamp, errors, context);

                        // The volume check receives the point's own timestamp, not the slice
                        // timestamp.
                        CoreValidationHelper.AssertTotalFuelVolumeL(
                            "MinPoint.FuelVolumeL", sliceTank.MinPoint.Value.FuelVolumeL, sliceTank.MinPoint.Value.Timestamp, errors, context);
                    }

                    if (sliceTank.MaxPoint.HasValue)
                    {
                        CoreValidationHelper.AssertDateTimeInSlice(
                            "MaxPoint.Timestamp", sliceTank.MaxPoint.Value.Timestamp, sliceTimestamp, errors, context);

                        CoreValidationHelper.AssertTotalFuelVolumeL(
                            "MaxPoint.FuelVolumeL", sliceTank.MaxPoint.Value.FuelVolumeL, sliceTank.MaxPoint.Value.Timestamp, errors, context);
                    }
                }
            }

            // An empty list still produces a result object, so null only ever means the slice was
            // of the wrong type.
            return new SliceValidationInfo(errors);
        }
    }
}
