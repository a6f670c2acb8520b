/*
 * Code-behind for the digital sensors grid. The view model is kept in DataContext and read back
 * through Model, and once the view is loaded the grid's width is bound to the view's rendered
 * width. The delete button in each row passes its sensor to the model's DeleteCommand after the
 * command's CanExecute check.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Scout.Explorer.Modules.Units.Sensors.Digital
{
    /// <summary>
    /// Interaction logic for DigitalSensorsView.xaml
    /// </summary>
    public partial class DigitalSensorsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalSensorsView"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DigitalSensorsView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so that DataGrid already exists when the width
            // binding is applied.
            Loaded += DigitalSensorsViewLoaded;
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public DigitalSensorsViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as DigitalSensorsViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DigitalSensorsViewLoaded(object sender, RoutedEventArgs e)
        {
            // Width follows this view's ActualWidth, so the grid stretches and shrinks with the
            // view.
            DataGrid.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = this });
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

            // The clicked button carries the row's DigitalSensorViewModel as its DataContext; any
            // other item yields null and the click is ignored.
            var sensor = element.DataContext as DigitalSensorViewModel;

            if (sensor == null)
                return;

            // Model is null when DataContext holds something other than a DigitalSensorsViewModel.
            if (Model == null)
                return;

            if (Model.DeleteCommand == null)
                return;

            // CanExecute runs CanDelete in DigitalSensorsViewModel, so only a disabled sensor on
            // an editable unit is deleted; for example, an enabled sensor gives false and nothing
            // happens.
            if (Model.DeleteCommand.CanExecute(sensor))
            {
                Model.DeleteCommand.Execute(sensor);
            }
        }
    }
}
