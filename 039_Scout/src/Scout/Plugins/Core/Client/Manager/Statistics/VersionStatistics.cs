/*
 * Immutable record of one version string, how many items have it, and its ratio. ExcelWriter
 * writes each instance as a row of the general sheet and formats Ratio as a percentage.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class VersionStatistics
    {
        private readonly string _version;
        private readonly int _count;
        private readonly double _ratio;

        public VersionStatistics(string version, int count, double ratio)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Only a lower bound is enforced on ratio. Because ExcelWriter's "P" format multiplies
            // by 100, a ratio of 0.5 is shown as 50 percent.
            if (ratio < 0)
            {
                throw new ArgumentOutOfRangeException("ratio");
            }

            _version = version;
            _count = count;
            _ratio = ratio;
        }

        public string Version
        {
            get { return _version; }
        }

        public int Count
        {
            get { return _count; }
        }

        public double Ratio
        {
            get { return _ratio; }
        }
    }
}
