/*
 * Bundles raw fuel points, sampled points and event candidates into one object so they travel
 * together through the algorithm.
 */
using Scout.Plugins.Core.Fuel.Contracts.Data;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
  internal sealed class FuelAlgorithmData
  {
    /// <summary>
    /// Stores the given lists as passed, without null checks; the properties can't be reassigned
    /// from outside.
    /// </summary>
    public FuelAlgorithmData(
      IReadOnlyList<RawFuelPoint> rawPoints,
      IReadOnlyList<FuelPoint> sampledPoints,
      IReadOnlyList<EventCandidate> candidates)
    {
      this.RawPoints = rawPoints;
      this.SampledPoints = sampledPoints;
      this.Candidates = candidates;
    }

    public IReadOnlyList<RawFuelPoint> RawPoints { get; private set; }
    public IReadOnlyList<FuelPoint> SampledPoints { get; private set; }
    public IReadOnlyList<EventCandidate> Candidates { get; private set; }
  }
}
