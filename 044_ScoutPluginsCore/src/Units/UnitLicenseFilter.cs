/*
 * Filters units by license: All 0, Licensed 1, NotLicensed 2.
 */
namespace Scout.Plugins.Core.Units
{
    public enum UnitLicenseFilter : byte
    {
        All,
        Licensed,
        NotLicensed
    }
}
