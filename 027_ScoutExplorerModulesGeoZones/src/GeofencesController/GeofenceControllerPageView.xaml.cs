/*
 * Wires a geofence list view to its view model. The DataContext is the view model itself. Pressing
 * Enter in the search box runs the model's load command. The grid's context menu is bound to the
 * right-clicked row's geofence. Row editing is allowed only for geofences whose CanEdit is true.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.Plugins.Core.Client;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// Interaction logic for GeofenceControllerPageView.xaml
    /// </summary>
    public partial class GeofenceControllerPageView : UserControl, IContentView
    {
        public GeofenceControllerPageView()
        {
            InitializeComponent();
        }

        public void SetViewModel(ContentViewModel viewModel)
        {
            // A view model of any other type becomes null through the cast, which clears the
            // DataContext.
            Model = viewModel as GeofenceControllerPageViewModel;
        }
        public ContentViewModel GetViewModel()
        {
            return Model;
        }

        public GeofenceControllerPageViewModel Model
        {
            // No backing field: GetViewModel returns null whenever the DataContext holds something
            // other than this view model type.
            get { return DataContext as GeofenceControllerPageViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Event handler for keyup on search textbox
        /// </summary>
        private void TextBox_KeyEnterUpdate(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Model.LoadCommand.CanExecute()) Model.LoadCommand.Execute();
            }
        }

        private void OnMenuOpened(object sender, RoutedEventArgs e)
        {
            var clickedElement = contextMenu.GetClickedElement<GridViewRow>();
            var geofenceViewModel = (clickedElement as FrameworkElement)?.DataContext as GeofenceViewModel;
            // Right-clicking outside a data row yields no GeofenceViewModel, so the menu is
            // collapsed rather than shown.
            if (geofenceViewModel != null)
            {
                contextMenu.Visibility = Visibility.Visible;
                // Each menu item gets the clicked geofence as its command parameter, so its
                // command acts on that row.
                changeCommentMenuItem.CommandParameter = geofenceViewModel;
                calculateAreaMenuItem.CommandParameter = geofenceViewModel;
                deleteGeofenceMenuItem.CommandParameter = geofenceViewModel;
                changeGroupGeofenceMenuItem.CommandParameter = geofenceViewModel;
            }
            else
            {
                contextMenu.Visibility = Visibility.Collapsed;
            }
        }

        private void RadGridView_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Cancelling first means rows not holding a GeofenceViewModel can never enter edit
            // mode; otherwise the item's CanEdit decides.
            e.Cancel = true;
            var item = (e.Row as GridViewRow)?.Item as GeofenceViewModel;
            if (item == null) return;
            e.Cancel = !item.CanEdit;
        }
    }
}
