/*
 * Selects whether passenger counting covers All, Input or Output, as 0, 1 and 2.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Passenger
{
    public enum PassengerCountingTypes
    {
        All    = 0x00,
        Input  = 0x01,
        Output = 0x02
    }
}
