/*
 * Validates a point slice tank by tank. For each non-null tank, the initial filtered and IxvoZo
 * points must fall before the slice. The earliest IxvoZo point gets only the general date check.
 * Every point in the filtered and IxvoZo lists must fall inside the slice. Every point's fuel
 * volume also goes to the total-volume check. A missing point list is reported through the
 * null-reference check and then skipped. All findings accumulate in one list that becomes the
 * result, and a slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.IxvoZo.IxvozoPoints
{
    /// <summary>
    /// Валидатор среза данных анализа заправки/сливов в ПетролХ.
    /// </summary>
    public class IxvozoPointSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, so the validator answers null
            // instead of an empty result.
            var productionSlice = slice as IxvozoPointSlice;
            if (productionSlice == null)
            {
                return null;
            }

            var errors = new List<SliceValidationErrorInfo>();

            foreach (var pair in productionSlice.Tanks)
            {
                var sliceTank = pair.Value;
                // A null tank entry is skipped without any error.
                if (sliceTank != null)
                {
                    // Every error from this tank is tagged with its key, so key 2 gives "tank_2".
                    var context = string.Format("tank_{0}", pair.Key);

                    // Filtered and IxvoZo initial points are checked the same way: before the
                    // slice, with a plausible volume.
                    if (sliceTank.InitialFilteredPoint.HasValue)
                    {
                        CoreValidationHelper.AssertDateTimeBeforeSlice(
                            "Filtered.Initial.Timestamp", sliceTank.InitialFilteredPoint.Value.TimestampUtc, 
                            sliceTimestamp, errors, context);

                        CoreValidationHelper.AssertTotalFuelVolumeL(
                            "Filtered.Initial.FuelVolumeL", sliceTank.InitialFilteredPoint.Value.FuelVolumeL,
                            sliceTank.InitialFilteredPoint.Value.TimestampUtc, errors, context);
                    }

                    if (sliceTank.InitialIxvozoPoint.HasValue)
                    {
                        CoreValidationHelper.AssertDateTimeBeforeSlice(
                            "Ixvozo.Initial.Timestamp", sliceTank.InitialIxvozoPoint.Value.TimestampUtc,
                            sliceTimestamp, errors, context);

                        CoreValidationHelper.AssertTotalFuelVolumeL(
                            "Ixvozo.Initial.FuelVolumeL", sliceTank.InitialIxvozoPoint.Value.FuelVolumeL,
                            sliceTank.InitialIxvozoPoint.Value.TimestampUtc, errors, context);
                    }

                    // AssertDateTime gets no slice timestamp here, so this point's position
                    // relative to the slice is not checked. Only its timestamp and volume are
                    // checked.
                    if (sliceTank.EarliestIxvozoPoint.HasValue)
                    {
                        CoreValidationHelper.AssertDateTime(
                            "Earliest.Timestamp", sliceTank.EarliestIxvozoPoint.Value.TimestampUtc, errors, context);

                        CoreValidationHelper.AssertTotalFuelVolumeL(
                            "Earliest.FuelVolumeL", sliceTank.EarliestIxvozoPoint.Value.FuelVolumeL,
                            sliceTank.EarliestIxvozoPoint.Value.TimestampUtc, errors, context);
                    }

                    // A null list is reported through the null-reference check. The guard below
                    // then skips the loop, so one missing list yields one error rather than an
                    // exception.
                    CoreValidationHelper.AssertNullReference(
                        "Filtered.Points", sliceTank.FilteredPoints, errors, context);

                    if (sliceTank.FilteredPoints != null)
                    {
                        // List points use the in-slice check, unlike the initial points above. An
                        // empty list adds no errors.
                        foreach (var point in sliceTank.FilteredPoints)
                        {
                            CoreValidationHelper.AssertDateTimeInSlice(
                                "Filtered.Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors, context);

                            CoreValidationHelper.AssertTotalFuelVolumeL(
                                "Filtered.Point.FuelVolumeL", point.FuelVolumeL, point.TimestampUtc, errors, context);
                        }
                    }

                    // This list follows the same report-then-skip pattern. Errors from both lists
                    // share the tank context and are told apart only by the data name strings.
                    CoreValidationHelper.AssertNullReference(
                        "Petolx.Points", sliceTank.IxvozoPoints, errors, context);

                    if (sliceTank.IxvozoPoints != null)
                    {
                        foreach (var point in sliceTank.IxvozoPoints)
                        {
                            CoreValidationHelper.AssertDateTimeInSlice(
                                "Ixvozo.Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors, context);

                            CoreValidationHelper.AssertTotalFuelVolumeL(
                                "Ixvozo.Point.FuelVolumeL", point.FuelVolumeL, point.TimestampUtc, errors, context);
                        }
                    }
                }
            }

            // The result is always a new object once the type matches, even with zero errors.
            return new SliceValidationInfo(errors);
        }
    }
}
