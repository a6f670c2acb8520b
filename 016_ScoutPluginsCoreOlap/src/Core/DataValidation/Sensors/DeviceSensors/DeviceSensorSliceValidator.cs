/*
 * Validates a device sensor slice. For each non-null item, its initial and final points go to
 * AssertDateTime with the slice's range end as the upper argument. The final point's lower
 * argument is the initial timestamp when one exists, and null otherwise. Errors are tagged with
 * the sensor's data source type and port and collected into one list that becomes the result. A
 * slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.Sensors.DeviceSensors
{
    /// <summary>
    /// Валидатор среза данных по аппаратным датчикам.
    /// </summary>
    public class DeviceSensorSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, and the validator then returns
            // null instead of an empty result.
            var productionSlice = slice as DeviceSensorSlice;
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
                    // A null item is skipped with no error, although a null Items list is
                    // reported.
                    if (item != null)
                    {
                        // For example, data source type X on port 2 gives "sensor_X_2".
                        var context = string.Format("sensor_{0}_{1}", 
                            item.SensorIdentity.DataSourceType, item.SensorIdentity.SensorPort);

                        if (item.InitialPoint.HasValue)
                        {
                            // Null takes the lower argument here, so the initial point is only
                            // limited by the range end, not by the range start.
                            CoreValidationHelper.AssertDateTime(
                                "InitialPoint", item.InitialPoint.Value.TimestampUtc, null, sliceTimestamp.Range.End, errors, context);
                        }
                        if (item.FinalPoint.HasValue)
                        {
                            // With an initial point at t0, the final point is checked between t0
                            // and the range end. Without one, only the range end applies.
                            if (item.InitialPoint.HasValue)
                            {
                                CoreValidationHelper.AssertDateTime(
                                    "FinalPoint", item.FinalPoint.Value.TimestampUtc,
                                    item.InitialPoint.Value.TimestampUtc, sliceTimestamp.Range.End, errors, context);
                            }
                            else
                            {
                                CoreValidationHelper.AssertDateTime(
                                    "FinalPoint", item.FinalPoint.Value.TimestampUtc, null, sliceTimestamp.Range.End, errors, context);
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
