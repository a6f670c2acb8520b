/*
 * Read-only pair of a version label and its percentage. The version must not be null, but the
 * percentage is stored without any check, so any double is accepted.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    public class VersionAndPercentageViewModel
    {
        private readonly string _version;
        private readonly double _percentage;

        public VersionAndPercentageViewModel(string version, double percentage)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            _version = version;
            _percentage = percentage;
        }

        public string Version
        {
            get { return _version; }
        }

        public double Percentage
        {
            get { return _percentage; }
        }
    }
}
