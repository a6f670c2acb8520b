/*
 * Code-behind for the geofence editor, which exposes the data context as a typed view model and,
 * when a toolbar split button opens, closes the other split buttons' drop-downs.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.GeoZones.GeofencesEditor
{

    /// <summary>
    /// Interaction logic for GeofencesEditorView.xaml
    /// </summary>
    public partial class GeofencesEditorView : UserControl
    {
        public GeofencesEditorView()
        {
            InitializeComponent();
        }

        public GeofencesEditorViewModel Model
        {
            // Returns null when the data context is of another type.
            get { return DataContext as GeofencesEditorViewModel; }
            set { this.DataContext = value; }
        }


        private void RadSplitButton_OnDropDownOpened(object sender, RoutedEventArgs e)
        {
            foreach (var item in MainToolBar.Items)
            {
                var radSplitButton = item as RadSplitButton;
                if (radSplitButton == null)
                {
                    // Scanning halts at the first item that is not a split button, so split
                    // buttons after it are left open.
                    break;
                }

                // Skipping the sender keeps the drop-down that was just opened.
                if (radSplitButton.IsOpen && item != sender)
                {
                    radSplitButton.IsOpen = false;
                }
            }
        }


    }
}
