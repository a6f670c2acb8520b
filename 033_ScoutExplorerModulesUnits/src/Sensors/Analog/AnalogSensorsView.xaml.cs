/*
 * Code-behind for a view that lists analog sensors in a grid and sends row button clicks to
 * commands on its view model. The view model is whatever sits in DataContext, read back through
 * Model. The calibration and delete handlers each recover the clicked row's sensor from the
 * button's DataContext and hand it to the matching command. Once the view is loaded, the grid's
 * width is bound to the view's own rendered width.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Sensors.Base;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.Units.Sensors.Analog
{
    /// <summary>
    /// Interaction logic for AnalogSensorsView.xaml
    /// </summary>
    public partial class AnalogSensorsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogSensorsView"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnalogSensorsView()
        {
            InitializeComponent();
            // InitializeComponent must run first so that DataGrid exists; the Loaded handler then
            // binds its width once the view has been loaded.
            Loaded += AnalogSensorsViewLoaded;
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public AnalogSensorsViewModel Model
        {
            // Returns null when DataContext is unset or holds another type, so callers guard
            // against null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as AnalogSensorsViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalogSensorsViewLoaded(object sender, RoutedEventArgs e)
        {
            // The grid's Width follows the view's ActualWidth, so it changes whenever layout
            // changes the view's rendered width.
            DataGrid.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = this });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Many security conditions.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needed to be instance member for xaml.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No objects to dispose.")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "Sender is conventional")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Object is being checked.")]
        private void CalibrationButtonClick(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            // A row button takes the row item as its DataContext, so the cast yields the clicked
            // row's sensor, or null if the item is another type.
            var sensor = element.DataContext as AnalogSensorViewModel;
            Model.CalibrationCommand.Execute(sensor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Many security conditions.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needed to be instance member for xaml.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No objects to dispose.")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "Sender is conventional")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Object is being checked.")]
        private void DeleteSensorButtonClick(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            var sensor = element.DataContext as AnalogSensorViewModel;

            if (sensor == null)
                return;

            // Each guard ends the click silently, so a missing model or command makes the button
            // do nothing rather than throw.
            if (Model == null)
                return;

            if (Model.DeleteCommand == null)
                return;

            // CanExecute lets the command's own rule stop the deletion before Execute runs.
            if (Model.DeleteCommand.CanExecute(sensor))
            {
                Model.DeleteCommand.Execute(sensor);
            }
        }
    }
}
