namespace Scout.Plugins.Core.Sensors.Base
{
    /// <summary>
    /// Marks sensors computed from other data rather than read from a device channel.
    /// </summary>
    public interface ILogicalSensor
    {
    }
}
