/*
 * Statistics filter kinds numbered 0 to 5, with None as the zero default.
 */
namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public enum FilterType
    {
        None = 0,
        ProtocolType = 1,
        LoaderVersion = 2,
        HardwareVersion = 3,
        FirmwareVersion = 4,
        LastMessageTime = 5,
    }
}
