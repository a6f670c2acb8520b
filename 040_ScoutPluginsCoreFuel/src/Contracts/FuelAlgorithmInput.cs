/*
 * Bundles what a fuel algorithm run receives: the period under analysis, raw fuel readings, and
 * track, motor and allowing periods. The lists are kept by reference as given, and the constructor
 * does not check them for null, sort order or overlap.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public sealed class FuelAlgorithmInput
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelAlgorithmInput(DateTimeRange period, IReadOnlyList<RawFuelPoint> rawFuelPoints, IReadOnlyList<TrackPeriod> trackPeriods, IReadOnlyList<MotorPeriod> motorPeriods, IReadOnlyList<AllowingPeriod> allowingPeriods)
        {
            Period = period;
            RawFuelPoints = rawFuelPoints;
            // RawAccelerationPoints is not a constructor parameter. It is set to a new empty list,
            // so readers get zero items rather than null.
            RawAccelerationPoints = new List<RawAccelerationPoint>(0);
            TrackPeriods = trackPeriods;
            MotorPeriods = motorPeriods;
            AllowingPeriods = allowingPeriods;
        }

        /// <summary>
        /// Nothing here checks that the points and periods fall inside this range. Callers that
        /// need that guarantee must enforce it themselves.
        /// </summary>
        public DateTimeRange Period { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public IReadOnlyList<RawFuelPoint> RawFuelPoints { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public IReadOnlyList<RawAccelerationPoint> RawAccelerationPoints { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public IReadOnlyList<TrackPeriod> TrackPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public IReadOnlyList<MotorPeriod> MotorPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
                
        public IReadOnlyList<AllowingPeriod> AllowingPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
