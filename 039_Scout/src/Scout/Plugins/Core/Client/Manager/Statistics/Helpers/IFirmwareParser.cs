/*
 * Try-pattern parse of a firmware string into FirmwareInfo, where the bool reports success.
 */
namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    public interface IFirmwareParser
    {
        bool TryParse(string s, out FirmwareInfo result);
    }
}
