/*
 * Summarises units per company. Units are grouped by company name, and each group becomes a
 * CompanyViewModel holding its unit count and its numbers of distinct firmware, loader and
 * hardware versions. The aggregate properties add these per-company figures together.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    public class CompaniesViewModel
    {
        readonly IEnumerable<CompanyViewModel> companies;
        public CompaniesViewModel(IEnumerable<StatisticsUnitInfo> units)
        {
            // A null or empty company name puts the unit into a single group keyed by the
            // resource's unknown label.
            var groups = units.GroupBy(u => string.IsNullOrEmpty(u.Company) ? Properties.Resources.StatisticViewModel_Unknown : u.Company).ToDictionary(g => g.Key, g => g.ToArray());
            // Units with null firmware still count as terminals but add no versions.
            companies = groups.Select(kvp =>
            {
                //Details about the terminals
                var terminals = kvp.Value;
                //Retrieving all the firmware (removing null firmware)
                var firmwares = terminals.Where(u => u.Firmware != null).Select(u => u.Firmware).ToArray();
                //NumberOfTerminals
                return new CompanyViewModel(kvp.Key, terminals.Length,
                    //Distinct firmware versions
                    firmwares.Select(f => f.Version).Where(v => !string.IsNullOrEmpty(v)).Distinct().Count(),
                    //Distinct loader versions
                    firmwares.Select(f => f.Loader).Where(v => !string.IsNullOrEmpty(v)).Distinct().Count(),
                    //Distinct Hardwares
                    firmwares.Select(f => f.Hardware).Where(v => !string.IsNullOrEmpty(v)).Distinct().Count());
            }).ToArray();
        }
        public IEnumerable<CompanyViewModel> Companies => companies;
        /// <summary>
        /// These totals sum the per-company figures, so a version used by two companies counts
        /// twice: if companies A and B both run version 2.1, Firmwares is 2.
        /// </summary>
        public int Terminals => Companies.Select(c => c.Terminals).Sum();
        public int Firmwares => Companies.Select(c => c.Firmwares).Sum();
        public int LoaderVersions => Companies.Select(c => c.LoaderVersions).Sum();
        public int HardwareVersions => Companies.Select(c => c.HardwareVersions).Sum();
    }
}
