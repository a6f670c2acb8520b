/*
 * Code-behind for the settings view. Its Model property is the DataContext; the getter returns
 * null when the DataContext is not a CityGuideSettingsViewModel.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Maps.CityGuideMap.Settings
{
    public partial class CityGuideSettingsView : UserControl
    {
        public CityGuideSettingsViewModel Model
        {
            get { return DataContext as CityGuideSettingsViewModel; }
            set { DataContext = value; }
        }

        public CityGuideSettingsView()
        {
            InitializeComponent();
        }
    }
}
