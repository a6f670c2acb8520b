/*
 * Validates a track fuel estimation slice by running the same check on four layers: mileage, motor
 * idle, workload and additional consumer. For each layer, AssertPeriodType checks an optional
 * initial point for a timestamp before the slice and for its total fuel. It then checks each point
 * in the layer's list for a timestamp inside the slice and for total fuel. The layer name prefixes
 * every error name, and no context is passed. All four layers write into one list that becomes the
 * result, and a slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackFuelEstimation
{
    /// <summary>
    /// Валидатор среза данных расчёта расхода топлива на трек.
    /// </summary>
    public class TrackFuelEstimationSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, and the validator then returns
            // null instead of an empty result.
            var productionSlice = slice as TrackFuelEstimationSlice;
            if (productionSlice == null)
            {
                return null;
            }

            var errors = new List<SliceValidationErrorInfo>();

            // The four calls share one error list, so their order only sets the order of errors in
            // the result.
            AssertPeriodType("Mileage", productionSlice.InitialMileagePoint, productionSlice.MileagePoints, sliceTimestamp, errors);
            AssertPeriodType("MotorIdle", productionSlice.InitialMotorIdlePoint, productionSlice.MotorIdlePoints, sliceTimestamp, errors);
            AssertPeriodType("Workload", productionSlice.InitialWorkloadPoint, productionSlice.WorkloadPoints, sliceTimestamp, errors);
            AssertPeriodType("AdditionalConsumer", productionSlice.InitialAdditionalConsumerPoint, productionSlice.AdditionalConsumerPoints, sliceTimestamp, errors);

            return new SliceValidationInfo(errors);
        }

        /// <summary>
        /// Проверяет данные слоёв.
        /// </summary>
        private static void AssertPeriodType(
            string periodName,
            TrackFuelEstimationSlicePoint? initialPoint,
            IReadOnlyList<TrackFuelEstimationSlicePoint> points,
            SliceTimestamp sliceTimestamp,
            IList<SliceValidationErrorInfo> errors)
        {
            // A missing initial point is not an error, unlike a null point list.
            if (initialPoint.HasValue)
            {
                CoreValidationHelper.AssertDateTimeBeforeSlice(
                    periodName + ".InitialPoint.Timestamp", initialPoint.Value.TimestampUtc, sliceTimestamp, errors);

                // The TotalFuelL field is reported under the name "TotalFuelVolumeL".
                CoreValidationHelper.AssertTotalFuelVolumeL(
                    periodName + ".InitialPoint.TotalFuelVolumeL", initialPoint.Value.TotalFuelL, initialPoint.Value.TimestampUtc, errors);
            }

            // A null list is reported as, for example, "Mileage.Points", and the guard then skips
            // the loop.
            CoreValidationHelper.AssertNullReference(periodName + ".Points", points, errors);
            if (points != null)
            {
                foreach (var point in points)
                {
                    // Point errors are named, for example, "Mileage.Point.Timestamp", and an empty
                    // list adds none.
                    CoreValidationHelper.AssertDateTimeInSlice(
                        periodName + ".Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors);

                    CoreValidationHelper.AssertTotalFuelVolumeL(
                        periodName + ".Point.TotalFuelVolumeL", point.TotalFuelL, point.TimestampUtc, errors);
                }
            }
        }
    }
}
