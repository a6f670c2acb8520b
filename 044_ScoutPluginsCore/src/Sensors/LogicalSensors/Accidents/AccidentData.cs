/*
 * Holds a data block number with its array of acceleration samples.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents
{
    public struct AccidentData
    {
        public ushort DataBlockNumber { get; set; }
        public AccidentAccelerationData[] Acceleration { get; set; }
    }
}
