/*
 * Holds a fixed set of thresholds, durations and switches for the surroundings stage, exposed
 * through ICustomSettings. The constructor takes sixteen values by position and copies each into a
 * property of the same meaning, with nothing computed, checked or derived. Setters are private and
 * only the constructor assigns them, so an instance does not change after it is built. Every
 * accessor is marked NoInlining, so each get and set is a real method call that the JIT will not
 * inline.
 */
using System;
using System.Runtime.CompilerServices;

using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;


namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Surroundings
{
    internal sealed class SurroundingsFilterSettings
        : ICustomSettings
    {
        /// <summary>
        /// Arguments are positional and several neighbours share a type, such as the two base
        /// margin TimeSpans or the run of double volumes, so swapping two of them still compiles
        /// and silently misconfigures the stage. The assignments below follow a different order
        /// from the parameter list, so match them by name, not by position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SurroundingsFilterSettings (
            double smallFuelingTankFraction,
            TimeSpan minFuelingCheckDuration,
            TimeSpan fuelingBaseMarginDuration,
            TimeSpan defuelingBaseMarginDuration,
            double minFuelingVolumeLPerMinute,
            bool useMaxFuelingVolumeLPerMinute,
            double maxFuelingVolumeLPerMinute,
            double minDefuelingVolumeLPerMinute,
            bool useMaxDefuelingVolumeLPerMinute,
            double maxDefuelingVolumeLPerMinute,
            double fuelingSuccessRatio,
            double defuelingSuccessRatio,
            bool limitMaxMarginForSmallFuelings,
            TimeSpan maxMarginForSmallFuelings,
            bool useMotorPeiods,
            bool useSpecialRulesWhenMotorOff)
        {
            SmallFuelingTankFraction = smallFuelingTankFraction;
            MinFuelingCheckDuration = minFuelingCheckDuration;
            UseMaxFuelingVolumeLPerMinute = useMaxFuelingVolumeLPerMinute;
            MaxFuelingVolumeLPerMinute = maxFuelingVolumeLPerMinute;
            FuelingBaseMarginDuration = fuelingBaseMarginDuration;
            UseMaxDefuelingVolumeLPerMinute = useMaxDefuelingVolumeLPerMinute;
            MaxDefuelingVolumeLPerMinute = maxDefuelingVolumeLPerMinute;
            DefuelingBaseMarginDuration = defuelingBaseMarginDuration;
            MinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute;
            MinDefuelingVolumeLPerMinute = minDefuelingVolumeLPerMinute;
            FuelingSuccessRatio = fuelingSuccessRatio;
            DefuelingSuccessRatio = defuelingSuccessRatio;
            LimitMaxMarginForSmallFuelings = limitMaxMarginForSmallFuelings;
            MaxMarginForSmallFuelings = maxMarginForSmallFuelings;
            // The parameter name useMotorPeiods is part of the constructor's signature, so
            // renaming it breaks any caller that passes it as a named argument.
            UseMotorPeriods = useMotorPeiods;
            UseSpecialRulesWhenMotorOff = useSpecialRulesWhenMotorOff;
        }


        /// <summary>
        /// The private setter keeps this value fixed after construction, because only the
        /// constructor assigns it.
        /// </summary>
        public double SmallFuelingTankFraction {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public TimeSpan MinFuelingCheckDuration {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double MinFuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// This flag and MaxFuelingVolumeLPerMinute are stored independently, and the maximum is
        /// kept even when the flag is false.
        /// </summary>
        public bool UseMaxFuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double MaxFuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double MinDefuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Like the fueling pair, this flag and MaxDefuelingVolumeLPerMinute are stored
        /// independently of each other.
        /// </summary>
        public bool UseMaxDefuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double MaxDefuelingVolumeLPerMinute {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// The ratio is stored exactly as passed, without clamping or a range check.
        /// </summary>
        public double FuelingSuccessRatio {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double DefuelingSuccessRatio {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// This flag is stored separately from MaxMarginForSmallFuelings, which keeps its value
        /// whatever the flag says.
        /// </summary>
        public bool LimitMaxMarginForSmallFuelings {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public TimeSpan MaxMarginForSmallFuelings {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// A zero or negative TimeSpan is accepted and stored unchanged.
        /// </summary>
        public TimeSpan FuelingBaseMarginDuration {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public TimeSpan DefuelingBaseMarginDuration {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool UseMotorPeriods {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Like UseMotorPeriods, this switch is only stored here and is not combined with any other
        /// setting.
        /// </summary>
        public bool UseSpecialRulesWhenMotorOff {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
    }
}
