/*
 * Single violation kinds numbered 0 to 9, not bits: AllowedSpeedOverdraft is 3 here but 4 in
 * ExclusionDefianceType.
 */
namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
    public enum RmsdDefianceType : byte
    {
        Unknown,

        Acceleration,

        Braking,

        AllowedSpeedOverdraft,

        CriticalSpeedOverdraft,

        EngineRevolutionOverdraft,

        WithoutSeatBelt,

        WithoutBeams,

        RotationLeft,

        RotationRight
    }
}
