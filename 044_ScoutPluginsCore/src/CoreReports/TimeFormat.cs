namespace Scout.Plugins.Core.CoreReports
{
    /// <summary>
    /// Int-backed, unlike the byte-backed enums beside it; zero means not set.
    /// </summary>
    public enum TimeFormat
    {
        Unknown = 0,
        HoursMinutesSeconds = 1,
        DaysHoursMinutesSeconds = 2,
        /// <summary>
        /// The formats the custom movement-and-parkings summary offers.
        /// </summary>
        Epoch = 3,
        Milliseconds = 4
    }
}
