using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Explorer.Modules.Units.Sensors.Digital
{
    /// <summary>
    /// View model for Digital Sensor
    /// </summary>
    public class DigitalSensorViewModel : SensorViewModel
    {
        private readonly DigitalSensor _sensor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalSensorViewModel"/> class.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="canEdit">if set to <c>true</c> [can edit].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "SolidColorBrush should not be disposed.")]
        public DigitalSensorViewModel(DigitalSensor sensor, bool canEdit = true)
            : base(sensor, canEdit)
        {
            _sensor = sensor;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is removeable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is removeable; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemoveable
        {
            // A sensor is removable only when it is disabled and the row is editable.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !IsEnabled && CanEdit; }
        }

        /// <summary>
        /// Color property. Will be black if the sensor is enabled, red if not.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "SolidColorBrush should not be disposed.")]
        public SolidColorBrush Color
        {
            // A new brush is created on every read. Red marks a disabled sensor and black an
            // enabled one.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IsEnabled ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Red); }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);

            // Color and IsRemoveable depend on IsEnabled and have no setters. Bindings learn of
            // their changes only through this name match, raised after the base notification.
            if (propertyName == "IsEnabled")
            {
                base.RaisePropertyChanged("Color");
                base.RaisePropertyChanged("IsRemoveable");
            }
        }
    }
}
