/*
 * Byte-sized motor period kinds, numbered implicitly in declaration order from Unknown = 0 to
 * IdleMovement = 8.
 */
namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    public enum MotorPeriodType : byte
    {
        Unknown,
        Movement,
        ActiveWorkMovement,
        TralMovement,
        Parking,
        IdleParking,
        ActiveWorkParking,
        Break,
        IdleMovement
    }
}
