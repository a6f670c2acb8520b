/*
 * Validates an IxvozoConsumptionMotorSlice per tank, where each tank holds seven named periods and
 * each period has its own optional initial point and point list. Validate walks the Tanks
 * dictionary and calls AssertPeriod once per period. AssertPeriod reports a null period or a null
 * point list and hands each point to AssertInitialPoint or AssertPoint. All helpers append to the
 * one errors list. The period name prefixes every error key, so errors from the seven periods can
 * be told apart.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.IxvoZo.IxvozoConsumptionMotor
{
    public class IxvozoConsumptionMotorSliceValidator : ISliceValidator
    {
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            IxvozoConsumptionMotorSlice consumptionSlice = slice as IxvozoConsumptionMotorSlice;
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
                    IxvozoConsumptionMotorSliceTank tank = item.Value;
                    // A null tank value is skipped silently, but a null period inside a non-null
                    // tank is reported by AssertPeriod.
                    if (tank != null)
                    {
                        string tankContext = string.Format("tank_{0}", item.Key);
                        // The seven calls are independent, and their order only sets the order of
                        // errors in the list. For example, a null Parking period in tank key 2
                        // adds a null-reference error named "Parking" with context "tank_2".
                        AssertPeriod(tank.Movement, "Movement", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.MovementTral, "MovementTral", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.MovementWorkload, "MovementWorkload", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.Parking, "Parking", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.ParkingIdle, "ParkingIdle", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.ParkingWorkload, "ParkingWorkload", sliceTimestamp, errors, tankContext);
                        AssertPeriod(tank.Break, "Break", sliceTimestamp, errors, tankContext);
                    }
                }
            }
            return new SliceValidationInfo(errors);
        }

        private static void AssertPeriod(IxvozoConsumptionMotorSlicePeriod period, string periodName, SliceTimestamp sliceTimestamp,
            IList<SliceValidationErrorInfo> errors, string tankContext)
        {
            // A null period is reported and nothing inside it is checked further.
            CoreValidationHelper.AssertNullReference(periodName, period, errors, tankContext);
            if (period != null)
            {
                if (period.InitialConsumptionPoint.HasValue)
                {
                    AssertInitialPoint(period.InitialConsumptionPoint.Value, sliceTimestamp, periodName, errors, tankContext);
                }

                CoreValidationHelper.AssertNullReference(periodName + ".Points", period.ConsumptionPoints, errors, tankContext);
                if (period.ConsumptionPoints != null)
                {
                    foreach (IxvozoConsumptionMotorSlicePoint p in period.ConsumptionPoints)
                    {
                        AssertPoint(p, sliceTimestamp, periodName, errors, tankContext);
                    }
                }
            }
        }

        /// <summary>
        /// The initial point describes the state before the slice, so its timestamp goes to the
        /// before-slice check. Its volume is checked against its own timestamp under a key such as
        /// "Movement.InitialPoint.TotalFuelVolumeL".
        /// </summary>
        private static void AssertInitialPoint(IxvozoConsumptionMotorSlicePoint point, SliceTimestamp sliceTimestamp, string periodName,
            IList<SliceValidationErrorInfo> errors, string description)
        {
            CoreValidationHelper.AssertDateTimeBeforeSlice(periodName + ".InitialPoint.Timestamp", point.TimestampUtc, sliceTimestamp, errors, description);
            CoreValidationHelper.AssertTotalFuelVolumeL(periodName + ".InitialPoint.TotalFuelVolumeL", point.TotalFuelVolumeL, point.TimestampUtc, errors, description);
        }

        /// <summary>
        /// Regular points must fall inside the slice. Apart from that they get the same volume
        /// check as AssertInitialPoint, keyed for example "Break.Point.TotalFuelVolumeL".
        /// </summary>
        private static void AssertPoint(IxvozoConsumptionMotorSlicePoint point, SliceTimestamp sliceTimestamp, string periodName,
            IList<SliceValidationErrorInfo> errors, string description)
        {
            CoreValidationHelper.AssertDateTimeInSlice(periodName + ".Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors, description);
            CoreValidationHelper.AssertTotalFuelVolumeL(periodName + ".Point.TotalFuelVolumeL", point.TotalFuelVolumeL, point.TimestampUtc, errors, description);
        }
    }
}
