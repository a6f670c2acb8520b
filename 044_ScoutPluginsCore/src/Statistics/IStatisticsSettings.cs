using System;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Statistics parameters; equal settings let StatisticsDefinition find a statistic that is
    /// already requested.
    /// </summary>
    public interface IStatisticsSettings : IEquatable<IStatisticsSettings>
    {
    }
}
