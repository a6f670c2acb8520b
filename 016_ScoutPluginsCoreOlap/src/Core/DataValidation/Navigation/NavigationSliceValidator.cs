/*
 * Validates a NavigationSlice. An optional initial point must lie before the slice, each point in
 * Points must lie inside it, and every point's navigation data is checked against its own
 * timestamp. Errors go to one list wrapped in a SliceValidationInfo, with no context string
 * attached. A slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.Navigation
{
    public class NavigationSliceValidator : ISliceValidator
    {
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            NavigationSlice navigationSlice = slice as NavigationSlice;
            if (navigationSlice == null)
            {
                return null;
            }

            List<SliceValidationErrorInfo> errors = new List<SliceValidationErrorInfo>();
            if (navigationSlice.InitialPoint.HasValue)
            {
                NavigationSlicePoint p = navigationSlice.InitialPoint.Value;
                CoreValidationHelper.AssertDateTimeBeforeSlice("InitialPoint.Timestamp", p.TimestampUtc, sliceTimestamp, errors);
                CoreValidationHelper.AssertNavigaiton("InitialPoint.Navigation", p.Navigation, p.TimestampUtc, errors);
            }
            // A missing initial point is allowed, but a null Points list is reported and its loop
            // is then skipped.
            CoreValidationHelper.AssertNullReference("Points", navigationSlice.Points, errors);
            if (navigationSlice.Points != null)
            {
                foreach (NavigationSlicePoint p in navigationSlice.Points)
                {
                    CoreValidationHelper.AssertDateTimeInSlice("Point.Timestamp", p.TimestampUtc, sliceTimestamp, errors);
                    CoreValidationHelper.AssertNavigaiton("Point.Navigation", p.Navigation, p.TimestampUtc, errors);
                }
            }
            return new SliceValidationInfo(errors);
        }
    }
}
