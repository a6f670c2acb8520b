/*
 * Contract that yields fuel data after filtering, given fuel data, track data, algorithm
 * parameters and settings.
 */
using Scout.Plugins.Core.Fuel.Contracts;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm
{
    internal interface IIxvozoFuelFilter
    {
        IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings);
    }
}
