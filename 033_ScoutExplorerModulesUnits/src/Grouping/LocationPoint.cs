namespace Scout.Explorer.Modules.Units.Grouping
{
    #region

    using System.Runtime.CompilerServices;
    using System.Windows;

    using Scout.Infrastructure.Geo;

    #endregion

    /// <summary>
    /// Pairs a geographic position with its screen point; neither is set on construction, so both
    /// start at their defaults.
    /// </summary>
    public class LocationPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocationPoint()
        {
        }

        /// <summary>
        ///     Gets or sets location.
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        ///     Gets or sets point.
        /// </summary>
        public Point Point { get; set; }
    }
}
