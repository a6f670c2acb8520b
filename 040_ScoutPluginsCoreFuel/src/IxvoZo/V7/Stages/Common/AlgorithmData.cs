namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    /// <summary>
    /// Everything a stage or detector reads: the fuel data of the previous step, the track data
    /// and the sensor's tank.
    /// </summary>
    internal sealed class AlgorithmData
    {
        public AlgorithmData(FuelAlgorithmData fuelData, TrackAlgorithmData trackData, SensorAlgorithmData sensorData)
        {
            FuelData = fuelData;
            TrackData = trackData;
            SensorData = sensorData;
        }

        public FuelAlgorithmData FuelData { get; private set; }

        public TrackAlgorithmData TrackData { get; private set; }

        public SensorAlgorithmData SensorData { get; private set; }
    }
}
