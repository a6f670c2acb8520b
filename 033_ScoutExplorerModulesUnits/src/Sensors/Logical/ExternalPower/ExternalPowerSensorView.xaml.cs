/*
 * WPF user control that exposes its DataContext as a typed Model and, once loaded, asks that model
 * to refresh its sensor entries.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ExternalPower
{
    /// <summary>
    /// Interaction logic for ExternalPowerSensorView.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ExternalPowerSensorView : UserControl
    {
        public ExternalPowerSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The "as" cast yields null when DataContext holds another type, so a matching view model
        /// must be assigned before the Loaded event fires.
        /// </summary>
        public ExternalPowerSensorViewModel Model
        {
            get => DataContext as ExternalPowerSensorViewModel;
            set => DataContext = value;
        }

        private void OnLoaded([NotNull] object sender, [NotNull] RoutedEventArgs args)
        {
            // Re-raises change notifications so bindings show current sensor values when the
            // control appears.
            Model.UpdateSensors();
        }
    }
}
