/*
 * Bit flags for driving-violation kinds, combined with bitwise OR; each named kind owns one bit.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ExclusionPeriods
{
    [Flags]
    public enum ExclusionDefianceType
    {
        None                  = 0,
        Acceleration          = 1 << 0,
        Braking               = 1 << 1,
        AllowedSpeedOverdraft = 1 << 2,

        CriticalSpeedOverdraft    = 1 << 3,
        EngineRevolutionOverdraft = 1 << 4,
        WithoutSeatBelt           = 1 << 5,
        WithoutBeams              = 1 << 6,
        RotationLeft              = 1 << 7,
        RotationRight             = 1 << 8,
        MaximumSpeed              = 1 << 9,

        /// <summary>
        /// All sets bits 0 to 9, so it equals 1023; by comparison, Braking | WithoutSeatBelt is 2 +
        /// 32 = 34.
        /// </summary>
        All                   = Acceleration | Braking | AllowedSpeedOverdraft | CriticalSpeedOverdraft | WithoutSeatBelt | EngineRevolutionOverdraft | WithoutBeams | RotationLeft | RotationRight | MaximumSpeed
    }
}
