using System;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.RawSurroundings
{
    /// <summary>
    /// Settings of the raw surroundings stage; fixed once built. Each maximum is stored even when
    /// its Use flag is off, so readers check the flag first.
    /// </summary>
    internal sealed class RawSurroundingsFilterSettings
        : ICustomSettings
    {
        public RawSurroundingsFilterSettings(
            TimeSpan magicCorrectionInterval,
            double largeFuelingTankFraction,
            double minFuelingVolumeLPerMinute,
            bool useMaxFuelingVolumeLPerMinute,
            double maxFuelingVolumeLPerMinute,
            double minDefuelingVolumeLPerMinute,
            bool useMaxDefuelingVolumeLPerMinute,
            double maxDefuelingVolumeLPerMinute,
            bool useMotorPeriods,
            bool useSpecialRulesWhenMotorOff,
            double motorOffDurationToEventDurationRatio,
            double maxMotorOffLegalVolumeDecayL)
        {
            MagicCorrectionInterval = magicCorrectionInterval;
            LargeFuelingTankFraction = largeFuelingTankFraction;
            MinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute;
            UseMaxFuelingVolumeLPerMinute = useMaxFuelingVolumeLPerMinute;
            MaxFuelingVolumeLPerMinute = maxFuelingVolumeLPerMinute;
            MinDefuelingVolumeLPerMinute = minDefuelingVolumeLPerMinute;
            UseMaxDefuelingVolumeLPerMinute = useMaxDefuelingVolumeLPerMinute;
            MaxDefuelingVolumeLPerMinute = maxDefuelingVolumeLPerMinute;
            UseMotorPeriods = useMotorPeriods;
            UseSpecialRulesWhenMotorOff = useSpecialRulesWhenMotorOff;
            MotorOffDurationToEventDurationRatio = motorOffDurationToEventDurationRatio;
            MaxMotorOffLegalVolumeDecayL = maxMotorOffLegalVolumeDecayL;
        }

        /// <summary>
        /// Half of it caps how far around an event raw rows are checked.
        /// </summary>
        public TimeSpan MagicCorrectionInterval { get; private set; }

        /// <summary>
        /// Share of the tank from which a change is always kept, e.g. 0.1 of 400 L is 40 L.
        /// </summary>
        public double LargeFuelingTankFraction { get; private set; }

        public double MinFuelingVolumeLPerMinute { get; private set; }

        public bool UseMaxFuelingVolumeLPerMinute { get; private set; }

        public double MaxFuelingVolumeLPerMinute { get; private set; }

        public double MinDefuelingVolumeLPerMinute { get; private set; }

        public bool UseMaxDefuelingVolumeLPerMinute { get; private set; }

        public double MaxDefuelingVolumeLPerMinute { get; private set; }

        public bool UseMotorPeriods { get; private set; }

        public bool UseSpecialRulesWhenMotorOff { get; private set; }

        /// <summary>
        /// Share of a drain with the engine off above which it counts as a motor-off drain.
        /// </summary>
        public double MotorOffDurationToEventDurationRatio { get; private set; }

        public double MaxMotorOffLegalVolumeDecayL { get; private set; }
    }
}
