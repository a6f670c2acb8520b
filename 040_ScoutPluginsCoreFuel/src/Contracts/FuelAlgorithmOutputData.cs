using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    /// <summary>
    /// Result of one run: the final fuel level points and the detected events.
    /// </summary>
    public sealed class FuelAlgorithmOutputData
    {
        public FuelAlgorithmOutputData(IReadOnlyList<FuelPoint> points, IReadOnlyList<FuelEvent> events)
        {
            Points = points;
            Events = events;
        }

        public IReadOnlyList<FuelPoint> Points { get; private set; }

        public IReadOnlyList<FuelEvent> Events { get; private set; }
    }
}
