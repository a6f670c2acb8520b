/*
 * Contract that turns fuel and track data, under algorithm parameters, settings and candidate
 * parameters, into a read-only list of fuel event candidates.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm
{
    internal interface IIxvozoCandidateDetectionAlgorithm
    {
        IReadOnlyList<IxvozoV5FuelEventCandidate> Detect(
            IxvozoV5FuelData fuelData,
            IxvozoV5TrackData trackData,
            IxvozoV5FuelAlgorithmParameters parameters,
            IxvozoSettings settings,
            IxvozoV5CandidateParameters candidateParameters);
    }
}
