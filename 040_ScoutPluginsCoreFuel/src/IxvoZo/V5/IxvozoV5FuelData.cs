using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// What one V5 step hands to the next: raw readings, resampled points and the current
	/// candidates. Each filter returns a new instance; the lists are kept by reference.
	/// </summary>
	internal sealed class IxvozoV5FuelData
	{
		public IxvozoV5FuelData(IReadOnlyList<IxvozoV5FuelEventCandidate> candidates, IReadOnlyList<RawFuelPoint> rawPoints, IReadOnlyList<FuelPoint> sampledPoints)
		{
			Candidates = candidates;
			RawPoints = rawPoints;
			SampledPoints = sampledPoints;
		}

		public IReadOnlyList<IxvozoV5FuelEventCandidate> Candidates { get; private set; }

		public IReadOnlyList<RawFuelPoint> RawPoints { get; private set; }

		public IReadOnlyList<FuelPoint> SampledPoints { get; private set; }
	}
}
