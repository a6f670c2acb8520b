/*
 * Holds the X, Y and Z values that AccelerationReader decodes and AccelerationSensor prints in g.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration
{
    public struct AccelerationPackage
    {
        public double AccelerationX { get; set; }
        public double AccelerationY { get; set; }
        public double AccelerationZ { get; set; }
    }
}
