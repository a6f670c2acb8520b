/*
 * Collects validation errors for an IxvozoConsumptionSlice, tank by tank from its Tanks
 * dictionary. In each tank, the optional initial consumption point must lie before the slice and
 * every regular point inside it. Each point's fuel volume is checked against that point's own
 * timestamp. Errors carry a "tank_<key>" context and are gathered in one list returned in a
 * SliceValidationInfo. A slice of another type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.IxvoZo.IxvozoConsumption
{
    public class IxvozoConsumptionSliceValidator : ISliceValidator
    {
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            IxvozoConsumptionSlice consumptionSlice = slice as IxvozoConsumptionSlice;
            if (consumptionSlice == null)
            {
                return null;
            }

            List<SliceValidationErrorInfo> errors = new List<SliceValidationErrorInfo>();
            CoreValidationHelper.AssertNullReference("Tanks", consumptionSlice.Tanks, errors);
            if (consumptionSlice.Tanks != null)
            {
                foreach (var item in consumptionSlice.Tanks)
                {
                    IxvozoConsumptionSliceTank tank = item.Value;
                    // A null tank value is skipped without an error, whereas a null Tanks
                    // dictionary or a null ConsumptionPoints list is reported.
                    if (tank != null)
                    {
                        // For example, key 3 gives the context "tank_3", which is attached to
                        // every error for this tank.
                        string tankContext = string.Format("tank_{0}", item.Key);
                        // The initial point is optional, so its absence is not an error. When
                        // present it describes the state before the slice, so it goes to the
                        // before-slice check instead of the in-slice one.
                        if (tank.InitialConsumptionPoint.HasValue)
                        {
                            IxvozoConsumptionSlicePoint p = tank.InitialConsumptionPoint.Value;
                            CoreValidationHelper.AssertDateTimeBeforeSlice("InitialPoint.Timestamp", p.TimestampUtc, sliceTimestamp, errors, tankContext);
                            CoreValidationHelper.AssertTotalFuelVolumeL("InitialPoint.TotalFuelVolumeL", p.TotalFuelVolumeL, p.TimestampUtc, errors, tankContext);
                        }
                        CoreValidationHelper.AssertNullReference("Points", tank.ConsumptionPoints, errors, tankContext);
                        if (tank.ConsumptionPoints != null)
                        {
                            foreach (IxvozoConsumptionSlicePoint p in tank.ConsumptionPoints)
                            {
                                CoreValidationHelper.AssertDateTimeInSlice("Point.Timestamp", p.TimestampUtc, sliceTimestamp, errors, tankContext);
                                CoreValidationHelper.AssertTotalFuelVolumeL("Point.TotalFuelVolumeL", p.TotalFuelVolumeL, p.TimestampUtc, errors, tankContext);
                            }
                        }
                    }
                }
            }
            return new SliceValidationInfo(errors);
        }
    }
}
