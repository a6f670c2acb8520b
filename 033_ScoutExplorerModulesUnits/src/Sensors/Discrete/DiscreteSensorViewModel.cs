using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Explorer.Modules.Units.Sensors.Discrete
{
    /// <summary>
    /// View model for Discrete Sensor
    /// </summary>
    public class DiscreteSensorViewModel : SensorViewModel
    {
        /// <summary>
        /// Setters write straight to this sensor object.
        /// </summary>
        private readonly DiscreteSensor _sensor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscreteSensorViewModel"/> class.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="canEdit">Indicates if will have edition or not</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "SolidColorBrush should not be disposed.")]
        public DiscreteSensorViewModel(DiscreteSensor sensor, bool canEdit)
            : base(sensor, canEdit)
        {
            _sensor = sensor;
        }

        /// <summary>
        /// Gets or sets the text for [turned on].
        /// </summary>
        /// <value>
        /// The text for [turned on].
        /// </value>
        public string TurnedOnText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sensor.TurnedOnText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning an equal value returns early, so no PropertyChanged is raised and no
                // change is reported for an edit that did not happen.
                if (_sensor.TurnedOnText == value)
                    return;

                _sensor.TurnedOnText = value;
                RaisePropertyChanged(() => TurnedOnText);
            }
        }

        /// <summary>
        /// Gets or sets the text for [turned off].
        /// </summary>
        /// <value>
        /// The text for [turned off].
        /// </value>
        public string TurnedOffText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sensor.TurnedOffText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_sensor.TurnedOffText == value)
                    return;

                _sensor.TurnedOffText = value;
                RaisePropertyChanged(() => TurnedOffText);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is inverted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is inverted; otherwise, <c>false</c>.
        /// </value>
        public bool IsInverted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sensor.IsInverted; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_sensor.IsInverted == value)
                    return;

                _sensor.IsInverted = value;
                RaisePropertyChanged(() => IsInverted);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is removeable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is removeable; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemoveable
        {
            // A sensor is removable only when it is disabled and the row is editable. This
            // property has no setter. Its change notice comes from the IsEnabled handling in
            // RaisePropertyChanged.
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
            // The base notification is raised first, then the derived ones.
            base.RaisePropertyChanged(propertyName);

            // Color and IsRemoveable both depend on IsEnabled and have no setters, so bindings
            // refresh only through this string match. If the base property is renamed, they stop
            // updating.
            if (propertyName == "IsEnabled")
            {
                base.RaisePropertyChanged("Color");
                base.RaisePropertyChanged("IsRemoveable");
            }
        }
    }
}
