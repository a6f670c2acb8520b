using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common
{
    /// <summary>
    /// Either the resampled points, or an error code (with optional text).
    /// </summary>
    internal sealed class ResamplerProcessResult
    {
        public ResamplerProcessResult(IReadOnlyList<FuelPoint> sampledPoints)
        {
            SampledPoints = sampledPoints;
        }

        public ResamplerProcessResult(ResamplerProcessErrorCode errorCode, string errorText = null)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public IReadOnlyList<FuelPoint> SampledPoints { get; private set; }

        /// <summary>
        /// null when resampling succeeded.
        /// </summary>
        public ResamplerProcessErrorCode? ErrorCode { get; private set; }

        public string ErrorText { get; private set; }
    }
}
