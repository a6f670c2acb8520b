using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Notifications.Core;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Controls;
using Scout.Infrastructure.Client.Converters;
using Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor
{
    /// <summary>
    /// Defines a view model for a sensor of a <see cref="CoreNotificationUniSensorTriggerSettingsViewModel"/>.
    /// </summary>
    public class CoreNotificationUniSensorTriggerSensorViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the type of the sensors.
        /// </summary>
        public SensorType? SensorType { get; }

        /// <summary>
        /// Gets the name of the sensor.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationUniSensorTriggerSensorViewModel"/>-class.
        /// </summary>
        /// <param name="sensorInfo">The sensor.</param>
        public CoreNotificationUniSensorTriggerSensorViewModel(SensorInfo sensorInfo)
        {
            // A null sensor stands for the "do not filter" entry, so the sensor type stays null
            // and only the name comes from resources.
            SensorType = sensorInfo?.SensorType;
            // The display name for the null entry is the localized "do not filter" text, otherwise
            // the sensor's base name is shown.
            Name = sensorInfo == null ? Resources.Triggers_UniSensor_DoNotFilterText : sensorInfo.BaseName;
        }
    }
}
