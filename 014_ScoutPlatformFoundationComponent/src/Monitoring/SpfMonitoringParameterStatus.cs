namespace Scout.Platform.Foundation.Components.Monitoring
{
    /// <summary>
    /// Stored as a byte with ordinal values; Neutral is zero, the default. Keep the order from
    /// least to most severe.
    /// </summary>
    public enum SpfMonitoringParameterStatus : byte
    {
        /// <summary>
        /// Default neutral state
        /// </summary>
        Neutral,

        /// <summary>
        /// State to show good health of the parameter
        /// </summary>
        Good,

        /// <summary>
        /// The name the monitoring builders use for Good
        /// </summary>
        Ok = Good,

        /// <summary>
        /// State to show some problem, but not fatal
        /// </summary>
        Warning,

        /// <summary>
        /// State to show some problem that critical for the service
        /// </summary>
        Error,

        /// <summary>
        /// The name the subsystem monitoring builder uses for Error
        /// </summary>
        Bad = Error
    }
}
