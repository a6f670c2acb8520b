/*
 * Keeps a fixed snapshot of statistics units and answers queries over it: sorted distinct protocol
 * types, hardware, loaders and firmware versions, units matching a specification, and how many
 * units of given protocol types run a version at or above a given one. Each query is a lazy LINQ
 * chain over the snapshot, so it runs again every time the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;
using Scout.Plugins.Core.Client.Manager.Statistics.Specifications;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class FirmwareManager : IFirmwareManager
    {
        private readonly IEnumerable<StatisticsUnitInfo> units;

        public FirmwareManager(IEnumerable<StatisticsUnitInfo> units)
        {
            // ToArray copies the input once, so later changes to the caller's sequence do not show
            // up in results; a null sequence makes ToArray throw ArgumentNullException.
            this.units = new ReadOnlyCollection<StatisticsUnitInfo>(units.ToArray());
        }

        public IEnumerable<StatisticsUnitInfo> Units
        {
            get { return units; }
        }

        private IEnumerable<IFirmwareInfo> Firmwares
        {
            get { return Units.Select(u => u.Firmware); }
        }

        public IEnumerable<string> FindUniqueProtocolTypes()
        {
            // Empty protocol types are dropped, and the rest are sorted with the default string
            // order rather than the natural comparer used for the firmware fields.
            return Units.Select(u => u.ProtocolType)
                .Where(t => !String.IsNullOrEmpty(t))
                .Distinct()
                .OrderBy(t => t);
        }

        public IEnumerable<string> FindUniqueHardware()
        {
            return FindUniqueElements(f => f.Hardware, new NaturalStringComparer());
        }

        public IEnumerable<string> FindUniqueLoaders()
        {
            return FindUniqueElements(f => f.Loader, new NaturalStringComparer());
        }

        public IEnumerable<string> FindUniqueVersions()
        {
            return FindUniqueElements(f => f.Version, new VersionComparer(terminalsMode: false));
        }

        public IEnumerable<StatisticsUnitInfo> Find(ISpecification<StatisticsUnitInfo> specification)
        {
            return Units.Where(specification.IsSatisfiedBy);
        }

        public TerminalVersionStatistics CountEqualAndGreaterVersions(IEnumerable<string> protocolTypes, string version)
        {
            // Only units whose protocol type the specification accepts are counted, and their
            // versions are materialized once so both the count and the length read the same array.
            var versions = Find(new ProtocolTypeSpecification(protocolTypes)).Select(x => x.Firmware.Version).ToArray();
            var versionComparer = new VersionComparer();
            // Example: versions "1.0", "2.0", "3.0" with version "2.0" give 2 equal or greater out
            // of a total of 3.
            return new TerminalVersionStatistics(versions.Count(v => versionComparer.Compare(v, version) >= 0), versions.Length);
        }

        private IEnumerable<string> FindUniqueElements(Func<IFirmwareInfo, string> selector, IComparer<string> comparer)
        {
            // Null and empty values survive Distinct as at most one entry each and are then
            // removed by the Where.
            return Firmwares
                .Select(selector)
                .Distinct()
                .Where(v => !String.IsNullOrEmpty(v))
                .OrderBy(v => v, comparer);
        }
    }
}
