namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Detectors.Common
{
    /// <summary>
    /// Either the fuel data with the detected candidates, or an error code (with optional text).
    /// </summary>
    internal sealed class DetectorProcessResult
    {
        public DetectorProcessResult(FuelAlgorithmData data)
        {
            Data = data;
        }

        public DetectorProcessResult(DetectorProcessErrorCode errorCode, string errorText = null)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public FuelAlgorithmData Data { get; private set; }

        /// <summary>
        /// null when detection succeeded.
        /// </summary>
        public DetectorProcessErrorCode? ErrorCode { get; private set; }

        public string ErrorText { get; private set; }
    }
}
