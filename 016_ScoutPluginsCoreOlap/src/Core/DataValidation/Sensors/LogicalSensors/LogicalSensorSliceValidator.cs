/*
 * Validates a logical sensor slice. For each non-null item, an optional initial point must fall
 * before the slice, and every point in the item's list must fall inside it. Only timestamps are
 * checked. Errors are tagged with the sensor number and gathered into one list that becomes the
 * result. A slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.Sensors.LogicalSensors
{
    /// <summary>
    /// Валидатор среза данных по логическим датчикам.
    /// </summary>
    public class LogicalSensorSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, and the validator then returns
            // null rather than an empty result.
            var productionSlice = slice as LogicalSensorSlice;
            if (productionSlice == null)
            {
                return null;
            }

            var errors = new List<SliceValidationErrorInfo>();

            CoreValidationHelper.AssertNullReference(
                "Items", productionSlice.Items, errors);

            if (productionSlice.Items != null)
            {
                foreach (var item in productionSlice.Items)
                {
                    // A null item is skipped silently, while a null Items list is reported above.
                    if (item != null)
                    {
                        // Sensor number 7 gives "sensor_7".
                        var context = string.Format("sensor_{0}", item.SensorNumber);

                        if (item.InitialPoint.HasValue)
                        {
                            // A missing initial point is not an error, and only its timestamp is
                            // checked.
                            CoreValidationHelper.AssertDateTimeBeforeSlice(
                                "InitialPoint", item.InitialPoint.Value.TimestampUtc, sliceTimestamp, errors, context);
                        }

                        // A null point list is reported with the sensor context and then skipped
                        // by the guard below.
                        CoreValidationHelper.AssertNullReference(
                            "Item.Points", item.Points, errors, context);

                        if (item.Points != null)
                        {
                            foreach (var point in item.Points)
                            {
                                // An empty list adds no errors.
                                CoreValidationHelper.AssertDateTimeInSlice(
                                    "Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors, context);
                            }
                        }
                    }
                }
            }

            // The result is always a new object once the type matches.
            return new SliceValidationInfo(errors);
        }
    }
}
