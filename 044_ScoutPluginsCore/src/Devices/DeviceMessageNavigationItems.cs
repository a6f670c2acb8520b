/*
 * Groups a device message's main navigation with three alternative navigations; any of the four
 * properties can be null when that source is absent.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Основная и альтернативные навигации сообщения устройства
    /// </summary>
    public class DeviceMessageNavigationItems
    {
        public Navigation? MainNavigation { get; set; }
        public Navigation? AlterLbsNavigation { get; set; }
        public Navigation? AlterWifiNavigation { get; set; }
        public Navigation? AlterBluetoothNavigation { get; set; }
    }
}
