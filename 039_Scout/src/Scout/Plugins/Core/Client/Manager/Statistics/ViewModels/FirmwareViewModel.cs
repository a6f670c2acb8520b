/*
 * Describes one firmware version bucket: the version label, how many units run it, and their share
 * of all units.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    public class FirmwareViewModel
    {
        readonly string version;
        readonly int count;
        readonly double ratio;
        public FirmwareViewModel(string version, int count, double ratio)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            // A bucket always holds at least one unit, so count starts at 1, while ratio only has
            // a lower bound of 0.
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (ratio < 0)
            {
                throw new ArgumentOutOfRangeException("ratio");
            }
            this.version = version;
            this.count = count;
            this.ratio = ratio;
        }
        public string Version => version;
        public int Count => count;
        public double Ratio => ratio;
    }
}
