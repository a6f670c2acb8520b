namespace Scout.Plugins.Core.Sensors.LogicalSensors.Power
{
    /// <summary>
    /// None (0) means no power source is reported. The other values are distinct states, not
    /// combinable flags.
    /// </summary>
    public enum PowerState : byte
    {
        None    = 0x00,
        Main    = 0x01,
        Reserve = 0x02,
        Usb     = 0x03,
        BatteryFailure = 0x04
    }
}
