using System.Windows;
using System.Windows.Controls;
using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;

namespace Scout.Explorer.Maps.IngitMap.Settings.View
{
    /// <summary>
    /// Interaction logic for IngitSettingsView.xaml
    /// </summary>
    public partial class IngitSettingsView : UserControl
    {
        /// <summary>
        /// View Model for this View 
        /// </summary>
        public IngitSettingsViewModel Model
        {
            // Returns null when the DataContext is not an IngitSettingsViewModel.
            get { return this.DataContext as IngitSettingsViewModel; }
            set { this.DataContext = value; }
        }

        public IngitSettingsView()
        {
            InitializeComponent();
        }
    }
}
