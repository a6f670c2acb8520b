/*
 * Barrel rotation states with fixed values 0 to 3; Stopped is the default.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation
{
    public enum BarrelRotationState : byte
    {
        Stopped = 0,
        Forward = 1,
        Backward = 2,
        Error = 3
    }
}
