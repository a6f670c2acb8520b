namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    /// <summary>
    /// Represents result for stage processing step.
    /// </summary>
    internal sealed class StageProcessResult
    {
        /// <summary>
        /// Success form: ErrorCode and ErrorText stay null, so a null ErrorCode is the success
        /// test; data itself may still be null if null is passed.
        /// </summary>
        public StageProcessResult(FuelAlgorithmData data)
        {
            this.Data = data;
            this.ErrorCode = null;
            this.ErrorText = null;
        }

        /// <summary>
        /// Failure form: Data is always null here, and errorText is optional, so ErrorCode may be
        /// set while ErrorText is null.
        /// </summary>
        public StageProcessResult(StageProcessErrorCode errorCode, string errorText = null)
        {
            this.Data = null;
            this.ErrorCode = errorCode;
            this.ErrorText = errorText;
        }

        /// <summary>
        /// Processed data. null, if error occured.
        /// </summary>
        public FuelAlgorithmData Data
        {
            get { return this.data; }
            private set { this.data = value; }
        }

        /// <summary>
        /// Error code. null if process complited successfully.
        /// </summary>
        public StageProcessErrorCode? ErrorCode
        {
            get { return this.errorCode; }
            private set { this.errorCode = value; }
        }

        /// <summary>
        /// Error text. null if process complited successfully.
        /// </summary>
        public string ErrorText
        {
            get { return this.errorText; }
            private set { this.errorText = value; }
        }


        /// <summary>
        /// Allows implicitly convert FuelAlgorithmData object to StageProcessResult.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>StageProcessResult that contains Data.</returns>
        public static implicit operator StageProcessResult(FuelAlgorithmData data)
        {
            // Lets a stage return its FuelAlgorithmData directly where a StageProcessResult is
            // expected; a null data converts to a result with no error code.
            return new StageProcessResult(data);
        }

        /// <summary>
        /// Allows implicitly convert StageProcessErrorCode to StageProcessResult.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <returns>StageProcessResult that contains ErrorCode.</returns>
        public static implicit operator StageProcessResult(StageProcessErrorCode errorCode)
        {
            // Lets a stage return a bare error code; the result carries no error text.
            return new StageProcessResult(errorCode);
        }


        /// <summary>
        /// Backing fields are set only by the constructors, so a result never changes after it is
        /// built.
        /// </summary>
        private FuelAlgorithmData data;
        private StageProcessErrorCode? errorCode;
        private string errorText;
    }
}
