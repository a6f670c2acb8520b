/*
 * Builds a display title for a unit from its name and state number, using whichever parts are
 * present.
 */
namespace Scout.Plugins.Core.Reports.CustomReports
{
    public static class CustomReportHelper
    {
        public static string GetUnitLongTitle(string unitName, string unitStateNumber)
        {
            // Examples: ("Truck", "A123") gives "Truck (A123)", (null, "A123") gives "A123",
            // ("Truck", "") gives "Truck", and two empty values give an empty string.
            if (string.IsNullOrEmpty(unitName) && string.IsNullOrEmpty(unitStateNumber))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(unitName))
            {
                return unitStateNumber;
            }

            if (!string.IsNullOrEmpty(unitStateNumber))
            {
                return string.Format("{0} ({1})", unitName, unitStateNumber);
            }

            return unitName;
        }
    }
}
