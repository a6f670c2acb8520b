/*
 * Immutable pair of a version string and a count. A null version is rejected, but the count is
 * stored unchecked, so zero or negative values pass through.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class VersionAndCount
    {
        private readonly string version;
        private readonly int count;

        public VersionAndCount(string version, int count)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            this.version = version;
            this.count = count;
        }

        public string Version
        {
            get { return version; }
        }

        public int Count
        {
            get { return count; }
        }
    }
}
