/*
 * Read-only view of four strings: firmware, hardware, loader and version.
 */
namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public interface IFirmwareInfo
    {
        string Firmware { get; }

        string Hardware { get; }

        string Loader { get; }

        string Version { get; }
    }
}
