/*
 * Four filter choices as explicit byte codes, with All as 0.
 */
namespace Scout.Plugins.Core.Drivers
{
    public enum DriverLicenseFilter : byte
    {
        All = 0x00,
        Licensed = 0x01,
        NotLicensed = 0x02,
        exceptExpired = 0x03
    }
}
