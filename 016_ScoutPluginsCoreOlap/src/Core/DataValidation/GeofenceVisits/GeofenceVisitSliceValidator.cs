/*
 * Collects validation errors for a GeofenceVisitSlice by walking its geofences and then each
 * geofence's visits. Each level is passed to CoreValidationHelper along with one shared error
 * list. Descent stops at any null level, so a null Geofences, geofence or Visits adds only the
 * null-reference check for that level. The result wraps every collected error, and a slice of
 * another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;
using System.Globalization;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.GeofenceVisits
{
    public class GeofenceVisitSliceValidator : ISliceValidator
    {
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            GeofenceVisitSlice geofenceVisitSlice = slice as GeofenceVisitSlice;
            if (geofenceVisitSlice == null)
            {
                return null;
            }

            List<SliceValidationErrorInfo> errors = new List<SliceValidationErrorInfo>();
            CoreValidationHelper.AssertNullReference("Geofences", geofenceVisitSlice.Geofences, errors);
            if (geofenceVisitSlice.Geofences != null)
            {
                foreach (GeofenceVisitSliceGeofence geofence in geofenceVisitSlice.Geofences)
                {
                    CoreValidationHelper.AssertNullReference("Geofence", geofence, errors);
                    if (geofence != null)
                    {
                        // The invariant culture makes geofence 42 always become "geofence_42"
                        // whatever the thread's culture. The tag labels the Visits and per-visit
                        // period checks, but not the null-geofence check above.
                        string description = "geofence_" + geofence.Id.ToString(CultureInfo.InvariantCulture);
                        CoreValidationHelper.AssertNullReference("Geofence.Visits", geofence.Visits, errors, description);
                        if (geofence.Visits != null)
                        {
                            foreach (GeofenceVisitSlicePeriod visit in geofence.Visits)
                            {
                                CoreValidationHelper.AssertNullReference("Geofence.Visit", visit, errors);
                                if (visit != null)
                                {
                                    // Each visit's begin time and part range go to the
                                    // noncontiguous-period check, with null passed as the fourth
                                    // argument.
                                    CoreValidationHelper.AssertSlicedNoncontiguousPeriod("Geofence.Visit",
                                        visit.BeginTimeUtc, visit.PartRangeUtc, null, errors, description);
                                }
                            }
                        }
                    }
                }
            }
            return new SliceValidationInfo(errors);
        }
    }
}
