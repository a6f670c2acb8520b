/*
 * Builds the firmware breakdown for a set of units: the set's size and its share of allUnitCount,
 * plus one FirmwareViewModel per firmware version with that version's share of allUnitCount.
 */
using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    public class FirmwaresViewModel
    {
        readonly IEnumerable<FirmwareViewModel> firmwares;
        readonly int total;
        readonly double percentage;
        public FirmwaresViewModel(IEnumerable<StatisticsUnitInfo> units, int allUnitCount)
        {
            // Reuses the input when it already has a count; otherwise it copies it once so it is
            // not enumerated twice.
            var items = units as IReadOnlyCollection<StatisticsUnitInfo> ?? units.ToArray();
            total = items.Count;
            // An allUnitCount of zero gives 0 without calling Percentage.
            percentage = allUnitCount == 0 ? 0 : StatisticsCalculator.Percentage(Total, allUnitCount);
            var groups = items.GroupBy(u => string.IsNullOrEmpty(u.Firmware?.Version) ? Properties.Resources.StatisticViewModel_Unknown : u.Firmware.Version).ToDictionary(g => g.Key, g => g.ToArray());
            firmwares = groups.Select(kvp => new FirmwareViewModel(kvp.Key, kvp.Value.Length, StatisticsCalculator.Percentage(kvp.Value.Length, allUnitCount)));
        }
        public IEnumerable<FirmwareViewModel> Firmwares => firmwares;
        public int Total => total;
        public double Percentage => percentage;
        /// <summary>
        /// Null when there are no units; if two versions have equal ratios, the earlier group wins,
        /// because OrderByDescending keeps the original order of equal items.
        /// </summary>
        public FirmwareViewModel MostPopularVersion => Firmwares.OrderByDescending(f => f.Ratio).FirstOrDefault();
    }
}
