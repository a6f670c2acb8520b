namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard
{
    /// <summary>
    /// Sets the precision to which a DateTime is kept. For example, Minutes would keep 12:34 and
    /// drop the seconds.
    /// </summary>
    public enum DateTimeAccuracy
    {
        /// <summary>
        /// Accuracy of DateTime value in milliseconds
        /// </summary>
        Milliseconds,

        /// <summary>
        /// Accuracy of DateTime value in seconds
        /// </summary>
        Seconds,

        /// <summary>
        /// Accuracy of DateTime value in minutes
        /// </summary>
        Minutes,

        /// <summary>
        /// Accuracy of DateTime value in hours
        /// </summary>
        Hours
    }
}
