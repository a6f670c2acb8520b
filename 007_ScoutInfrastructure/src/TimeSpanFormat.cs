namespace Scout.Infrastructure
{
    /// <summary>
    /// Formats for showing time spans.
    /// </summary>
    public enum TimeSpanFormat
    {
        /// <summary>
        /// Available only "days and hours"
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
        /// Total hours with minutes
        /// </summary>
        TotalHours,

        /// <summary>
        /// Culture-independent form for stored settings ("c": [d.]hh:mm:ss[.fffffff])
        /// </summary>
        ForStore,

        /// <summary>
        /// ISO 8601 duration, e.g. "PT1H30M"
        /// </summary>
        NormalizedIso8601
    }
}
