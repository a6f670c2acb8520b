/*
 * Holds one accident acceleration sample as three signed 16-bit per-axis values.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents
{
    public struct AccidentAccelerationData
    {
        public short StateX { get; set; }
        public short StateY { get; set; }
        public short StateZ { get; set; }
    }
}
