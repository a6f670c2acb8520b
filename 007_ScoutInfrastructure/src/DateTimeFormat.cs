namespace Scout.Infrastructure
{
    /// <summary>
    /// Formats for showing dates and times.
    /// </summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// The default date and time format for the current Culture
        /// </summary>
        Default,

        /// <summary>
        /// Time with minutes
        /// </summary>
        TimeMinutes,

        /// <summary>
        /// Time with seconds
        /// </summary>
        TimeSeconds,

        /// <summary>
        /// Date
        /// </summary>
        Date,

        /// <summary>
        /// Date and time with minutes
        /// </summary>
        DateTimeMinutes,

        /// <summary>
        /// Date and time with seconds
        /// </summary>
        DateTimeSeconds
    }
}
