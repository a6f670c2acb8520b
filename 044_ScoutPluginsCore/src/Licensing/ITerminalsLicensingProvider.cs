using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Licensing
{
    /// <summary>
    /// Despite the summary text, the call only answers whether the given device is licensed.
    /// </summary>
    public interface ITerminalsLicensingProvider
    {
        /// <summary>
        /// Установка ограничений на кол-во терминалов лицензии
        /// </summary>
        bool IsTerminalLicensed(DeviceId deviceId);
    }
}
