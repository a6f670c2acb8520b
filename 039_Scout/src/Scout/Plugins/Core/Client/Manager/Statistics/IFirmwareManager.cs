/*
 * Queries over a set of StatisticsUnitInfo items: distinct protocol type, hardware, loader and
 * version strings, filtering by a specification, and version statistics for chosen protocol types.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Statistics.Specifications;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public interface IFirmwareManager
    {
        IEnumerable<StatisticsUnitInfo> Units { get; }

        IEnumerable<string> FindUniqueProtocolTypes();

        IEnumerable<string> FindUniqueHardware();

        IEnumerable<string> FindUniqueLoaders();

        IEnumerable<string> FindUniqueVersions();

        /// <summary>
        /// Because ISpecification is contravariant, a specification written for a base type of
        /// StatisticsUnitInfo can also be passed here.
        /// </summary>
        IEnumerable<StatisticsUnitInfo> Find(ISpecification<StatisticsUnitInfo> specification);

        /// <summary>
        /// Takes several protocol types but only one version string, and returns its result as
        /// TerminalVersionStatistics.
        /// </summary>
        TerminalVersionStatistics CountEqualAndGreaterVersions(IEnumerable<string> protocolTypes, string version);
    }
}
