/*
 * Acceleration-or-braking state; None is the zero default.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety
{
    public enum AccelerationsBrakingsState
    {
        None,
        Acceleration,
        Braking
    }
}
