using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// Edit Geofence View class for creation and modification of Geofences 
    /// </summary>
    public partial class GeofenceControllerEditView : UserControl, IContentView
    {
        /// <summary>
        /// Create Geofence View.
        /// </summary>
        public GeofenceControllerEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the current view model
        /// </summary>
        public GeofenceControllerEditViewModel Model
        {
            // Returns null when the DataContext holds something other than a
            // GeofenceControllerEditViewModel.
            get { return this.DataContext as GeofenceControllerEditViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Sets the current view model
        /// </summary>
        /// <param name="viewModel">Content view model</param>
        public void SetViewModel(ContentViewModel viewModel)
        {
            // The cast yields null for any other view model type, which clears the DataContext.
            this.Model = viewModel as GeofenceControllerEditViewModel;
        }

        /// <summary>
        /// Returns the current view model
        /// </summary>
        /// <returns>view model</returns>
        public ContentViewModel GetViewModel()
        {
            return this.Model;
        }

        /// <summary>
        /// Cancel the editing if flag says so
        /// </summary>
        private void RadGridView_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Cancels by default so rows whose item is not a GeofenceViewModel, or rows that are
            // missing, can never be edited.
            e.Cancel = true;
            GeofenceViewModel item = e.Row?.Item as GeofenceViewModel;
            if (item == null)
                return;
            // Only items that have CanEdit set to true are allowed into edit mode; all others stay
            // read-only in the grid.
            e.Cancel = !item.CanEdit;
        }
    }
}
