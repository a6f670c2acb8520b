/*
 * Code-behind for the atlas control view; the constructor just loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas
{
    /// <summary>
    /// Interaction logic for AtlasControllWindow.xaml
    /// </summary>
    public partial class AtlasControllWindow : UserControl
    {
        public AtlasControllWindow()
        {
            InitializeComponent();
        }
    }
}
