/*
 * Groups the tuning values for fuel event detection: the minimum spacing between events, minimum
 * fueling and defueling volumes, flags for ignoring events while moving, parking, allowing and
 * correction options, and a switch for motor-off rules. The constructor stores every value
 * unchanged, and nothing outside the class can change them afterwards. CreateDefault supplies one
 * fixed set of values.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public sealed class IxvozoSettings
    {
        /// <summary>
        /// Four parameters are TimeSpans and six are bools, so swapping two positional arguments
        /// still compiles. Pass arguments by name, or in exactly this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IxvozoSettings(TimeSpan minDurationBetweenEvents, TimeSpan correctionIntervalDuration, double minDefuelingVolumePercentsOfTankVolume, double minFuelingVolumePercentsOfTankVolume, bool ignoreDefuelingAtMove, bool ignoreFuelingAtMove, TimeSpan minParkingDuration, bool useAllowing, TimeSpan allowingTransitionInterval, bool useBreakCorrection, bool useMinDefuelingVolumeLPerHour, double? minDefuelingVolumeLPerHour, bool useSpecialRulesWhenMotorOff)
        {
            MinDurationBetweenEvents = minDurationBetweenEvents;
            // The correctionIntervalDuration argument is stored under the property name
            // FuelingForwardCorrectionIntervalDuration.
            FuelingForwardCorrectionIntervalDuration = correctionIntervalDuration;
            MinDefuelingVolumePercentsOfTankVolume = minDefuelingVolumePercentsOfTankVolume;
            MinFuelingVolumePercentsOfTankVolume = minFuelingVolumePercentsOfTankVolume;
            IgnoreDefuelingAtMove = ignoreDefuelingAtMove;
            IgnoreFuelingAtMove = ignoreFuelingAtMove;
            MinParkingDuration = minParkingDuration;
            UseAllowing = useAllowing;
            AllowingTransitionInterval = allowingTransitionInterval;
            UseBreakCorrection = useBreakCorrection;
            UseMinDefuelingVolumeLPerHour = useMinDefuelingVolumeLPerHour;
            // Nothing ties this value to UseMinDefuelingVolumeLPerHour, so the flag can be true
            // while the value is null.
            MinDefuelingVolumeLPerHour = minDefuelingVolumeLPerHour;
            UseSpecialRulesWhenMotorOff = useSpecialRulesWhenMotorOff;
        }

        public TimeSpan MinDurationBetweenEvents { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TimeSpan FuelingForwardCorrectionIntervalDuration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public double MinDefuelingVolumePercentsOfTankVolume { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public double MinFuelingVolumePercentsOfTankVolume { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IgnoreDefuelingAtMove { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IgnoreFuelingAtMove { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TimeSpan MinParkingDuration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public bool UseAllowing { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TimeSpan AllowingTransitionInterval { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public bool UseBreakCorrection { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public bool UseMinDefuelingVolumeLPerHour { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public double? MinDefuelingVolumeLPerHour { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool UseSpecialRulesWhenMotorOff { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IxvozoSettings CreateDefault()
        {
            var correctionIntervalDuration = TimeSpan.FromMinutes(30); // (minute)
            
            // Positional arguments in constructor order: 20 minutes between events, a 30-minute
            // correction interval, 3% minimum defueling, 5% minimum fueling, both ignore-at-move
            // flags on, 100 seconds minimum parking, allowing off with a 1-minute transition
            // interval, break correction on, the per-hour defueling minimum off and null, and
            // motor-off rules on.
            return new IxvozoSettings(TimeSpan.FromMinutes(20),
                correctionIntervalDuration,
                3.0, //(%)
                5.0, //(%)
                true,
                true,
                TimeSpan.FromSeconds(100),
                false,
                TimeSpan.FromMinutes(1),
                true,
                false,
                null,
                true);
        }
    }
}
