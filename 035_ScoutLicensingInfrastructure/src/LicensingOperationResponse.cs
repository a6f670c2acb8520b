namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Defines the data of the licensing operation response.
    /// </summary>
    public class LicensingOperationResponse
    {
        /// <summary>
        /// Indicates that operation is successfully completed.
        /// </summary>
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Error description.
        /// </summary>
        public string ErrorDescription { get; set; }
    }
}
