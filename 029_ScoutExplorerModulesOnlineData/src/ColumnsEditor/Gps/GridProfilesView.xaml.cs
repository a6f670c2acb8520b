/*
 * Code-behind for the grid profiles editor; it exposes its DataContext as the profiles view model
 * and calls SetWidthToMax on the selected profile's current column when a width box loses focus,
 * or gets Return, while the model reports itself invalid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    /// <summary>
    /// Interaction logic for GridProfilesView.xaml
    /// </summary>
    public partial class GridProfilesView : UserControl
    {
        public GridProfilesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when the DataContext holds another type.
        /// </summary>
        public GridProfilesViewModel Model
        {
            get { return DataContext as GridProfilesViewModel; }
            set { DataContext = value; }
        }

        private void WidthTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (!Model.IsValid)
            {
                Model.SelectedProfile.CurrentSelectedColumn.SetWidthToMax();
            }
        }

        private void WidthTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!Model.IsValid && e.Key == Key.Return)
            {
                Model.SelectedProfile.CurrentSelectedColumn.SetWidthToMax();
            }
        }
    }
}
