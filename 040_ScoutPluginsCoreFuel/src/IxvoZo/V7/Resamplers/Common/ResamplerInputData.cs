using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common
{
    /// <summary>
    /// Raw readings of the period to be resampled.
    /// </summary>
    internal sealed class ResamplerInputData
    {
        public ResamplerInputData(DateTimeRange period, IReadOnlyList<RawFuelPoint> rawPoints)
        {
            Period = period;
            RawPoints = rawPoints;
        }

        public DateTimeRange Period { get; private set; }

        public IReadOnlyList<RawFuelPoint> RawPoints { get; private set; }
    }
}
