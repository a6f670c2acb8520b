/*
 * Wraps one UnitLicenseFilter value as a selectable option and supplies its display text from the
 * manager's resource strings.
 */
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class UnitLicenseFilterOptionViewModel
    {
        /// <summary>
        /// The setter is private, so the filter is fixed once the constructor sets it.
        /// </summary>
        public UnitLicenseFilter UnitFilterType { get; private set; }

        public UnitLicenseFilterOptionViewModel(UnitLicenseFilter unitFilter)
        {
            UnitFilterType = unitFilter;
        }

        public string Text
        {
            get
            {
                // NotLicensed, Licensed and All each map to their own resource string. Any other
                // enum value returns an empty string, so that option shows blank.
                switch (UnitFilterType)
                {
                    case UnitLicenseFilter.NotLicensed:
                        return Client.Manager.Properties.Resources.UnitLicenseFilterOption_Text_UnitsWithoutLicenses;
                    case UnitLicenseFilter.Licensed:
                        return Client.Manager.Properties.Resources.UnitLicenseFilterOption_Text_UnitsWithLicenses;
                    case UnitLicenseFilter.All:
                        return Client.Manager.Properties.Resources.UnitLicenseFilterOption_Text_ShowAllUnits;
                    default:
                        return "";
                }
            }
        }
    }
}
