using System;
using Scout.Plugins.Core.Charts;

namespace Scout.Explorer.Modules.Reports.Charts
{
    /// <summary>
    /// Carries the charts to create, already in the order they should appear.
    /// </summary>
    public class ChartsRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the metadata for the charts to be created in a sorted order
        /// </summary>
        public ChartInfo[] Charts { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public ChartsRequestEventArgs(ChartInfo[] charts)
        {
            // Stores the array reference as given; a null value is kept as null.
            Charts = charts;
        }
    }
}
