/*
 * Validates an IxvozoEventSlice per tank: first the tank's initial fueling and defueling totals
 * and counts, then each fuel event in its Events list. An event's type is checked against the
 * FuelEventOlapType bounds and its begin and end as a period. Its timestamp is checked against
 * both the period end and the slice, and its three fuel volumes against that timestamp. Its
 * location is checked only when present. Errors gather in one list returned in a
 * SliceValidationInfo, and another slice type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.IxvoZo.IxvozoEvents
{
    public class IxvozoEventSliceValidator : ISliceValidator
    {
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            IxvozoEventSlice ixvozoEventSlice = slice as IxvozoEventSlice;
            if (ixvozoEventSlice == null)
            {
                return null;
            }

            List<SliceValidationErrorInfo> errors = new List<SliceValidationErrorInfo>();
            CoreValidationHelper.AssertNullReference("Tanks", ixvozoEventSlice.Tanks, errors);
            if (ixvozoEventSlice.Tanks != null)
            {
                foreach (var item in ixvozoEventSlice.Tanks)
                {
                    IxvozoEventSliceTank tank = item.Value;
                    if (tank != null)
                    {
                        string tankContext = string.Format("tank_{0}", item.Key);
                        // The initial totals have no timestamp of their own, so the slice range's
                        // begin serves as the reference time for their volume checks.
                        CoreValidationHelper.AssertTotalFuelVolumeL("Initial.Defueling.TotalVolumeL", tank.InitialDefuelingTotalVolumeL, sliceTimestamp.Range.Begin, errors, tankContext);
                        CoreValidationHelper.AssertNotNegative("Initial.Defueling.Count", tank.InitialDefuelingCount, errors, tankContext);
                        CoreValidationHelper.AssertTotalFuelVolumeL("Initial.Fueling.TotalVolumeL", tank.InitialFuelingTotalVolumeL, sliceTimestamp.Range.Begin, errors, tankContext);
                        CoreValidationHelper.AssertNotNegative("Initial.Fueling.Count", tank.InitialFuelingCount, errors, tankContext);

                        CoreValidationHelper.AssertNullReference("Events", tank.Events, errors, tankContext);
                        if (tank.Events != null)
                        {
                            foreach (IxvozoEventSliceEvent ixvozoEvent in tank.Events)
                            {
                                // The enum is cast to int so it can be compared with the integer
                                // bounds; this check, unlike the others, carries no tank context.
                                CoreValidationHelper.AssertInteger("Event.Type", (int)ixvozoEvent.EventType, CoreValdiationSliceDataBounds.FuelEventOlapType, errors);
                                CoreValidationHelper.AssertPeriod("Event.Period", ixvozoEvent.PeriodBegin, ixvozoEvent.PeriodEnd, errors, tankContext);
                                // The timestamp is checked here against the event's own PeriodEnd,
                                // with null as the other bound, and on the next line against the
                                // slice, so both rules apply to every event.
                                CoreValidationHelper.AssertDateTime("Event.Timestamp", ixvozoEvent.Timestamp, null, ixvozoEvent.PeriodEnd, errors, tankContext);
                                CoreValidationHelper.AssertDateTimeInSlice("Event.Timestamp", ixvozoEvent.Timestamp, sliceTimestamp, errors, tankContext);
                                CoreValidationHelper.AssertTotalFuelVolumeL("Event.BeginFuelVolumeL", ixvozoEvent.BeginFuelVolumeL, ixvozoEvent.Timestamp, errors, tankContext);
                                CoreValidationHelper.AssertTotalFuelVolumeL("Event.EndFuelVolumeL", ixvozoEvent.EndFuelVolumeL, ixvozoEvent.Timestamp, errors, tankContext);
                                CoreValidationHelper.AssertTotalFuelVolumeL("Event.EventFuelVolumeL", ixvozoEvent.EventFuelVolumeL, ixvozoEvent.Timestamp, errors, tankContext);
                                // Location is optional, so a null location adds no error.
                                if (ixvozoEvent.Location != null)
                                {
                                    CoreValidationHelper.AssertLocation("Event.Location", ixvozoEvent.Location.Value, ixvozoEvent.Timestamp, errors, tankContext);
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
